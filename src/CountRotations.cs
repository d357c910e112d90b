/*
 * Adds up signed rotation in degrees about z by comparing the object's right direction, flattened
 * to the XY plane, between frames.
 */
using UnityEngine;

public class CountRotations : MonoBehaviour
{
	public float totalRotation;
	Vector3 lastPoint;
	
	public float nrOfRotations 
	{
		get{ return totalRotation; }
	}

	// Use this for initialization
	void Start ()
	{
		lastPoint = transform.TransformDirection(Vector3.right);
		lastPoint.z = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 newPoint = transform.TransformDirection(Vector3.right);
		newPoint.z=0;	
		
		float angle = Vector3.Angle(lastPoint,newPoint);
		// Vector3.Angle is unsigned, from 0 to 180. A negative cross-product z means clockwise, so
		// a 10° clockwise turn adds -10.
		if (Vector3.Cross (lastPoint, newPoint).z < 0) 
		{
			angle = angle * -1; 
		}
		
		totalRotation+=angle;
		lastPoint = newPoint;
	}

	/// <summary>
	/// FlipDetector calls this at takeoff and after each counted flip.
	/// </summary>
	public void Reset()
	{
		totalRotation=0;
		lastPoint = transform.TransformDirection(Vector3.right);
		lastPoint.z = 0;
	}
}
