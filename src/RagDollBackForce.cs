/*
 * On each 2D collision, pushes this body upward with a force of 50 at every contact point.
 */
using UnityEngine;

public class RagDollBackForce : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D col) {

		if (col.contacts.Length > 0) {
			foreach (ContactPoint2D contact in col.contacts) {
				GetComponent<Rigidbody2D>().AddForceAtPosition(Vector2.up * 50, contact.point);
			}
		}
	}
}
