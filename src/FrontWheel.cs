/*
 * Keeps a flag for whether the front wheel has left the ground colliders, those whose parent is
 * tagged Ground, for AIPlayer's controls.
 */
using UnityEngine;

public class FrontWheel : MonoBehaviour {

	public bool isInAir = false; 
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionExit2D (Collision2D col)
	{
		if (col.collider.transform.parent != null && col.collider.transform.parent.CompareTag ("Ground") )
		{
			isInAir = true;
		}
	}

	void OnCollisionStay2D (Collision2D col)
	{
		if (col.collider.transform.parent != null && col.collider.transform.parent.CompareTag ("Ground") )
		{
			isInAir = false;
		}
	}
}
