/*
 * Logs a hint at start when no car controller is assigned.
 */
using UnityEngine;

public class CollisionScript : MonoBehaviour {

	public CarController2D CarControllerRef;

	void Start ()
	{
		if(CarControllerRef == null)
			Debug.Log("Drag CarController2d to BackWheel");
	}
}
