/*
 * Tracks whether the back wheel touches a collider whose parent is tagged Ground and, while it
 * does, the ground direction under its contact, which AIPlayer uses when deciding to brake.
 */
using UnityEngine;

public class BackWheel : MonoBehaviour {

    public bool isInAir = false;
    public bool forwardVecAvailable = false;
    public Vector2 forwardVecAtGround;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionExit2D (Collision2D col)
	{
		if (col.collider.transform.parent != null && col.collider.transform.parent.CompareTag ("Ground") ) {
            isInAir = true;
		}
        // Cleared on any collision exit, ground or not, so the direction counts only while contact
        // keeps being reported.
        forwardVecAvailable = false;
	}

    void OnCollisionStay2D(Collision2D col)
    {
        if (col.collider.transform.parent != null && col.collider.transform.parent.CompareTag("Ground"))
        {
            isInAir = false;
            EasyHill2DNode eh2d = col.collider.gameObject.GetComponent<EasyHill2DNode>();
            if (eh2d != null)
            {
                foreach (ContactPoint2D contact in col.contacts)
                {
                    // With several contacts, the direction from the last one is kept.
                    forwardVecAtGround = AIPlayer.FindTargetVecOnGroundAt(eh2d, contact.point);
                    forwardVecAvailable = true;
                }
            }
        }
    }
}
