/*
 * Once the CoinHandler found at start reports a hit, this coin rises 0.12 units per frame, loses
 * its collider and is deactivated after 0.2 s.
 */
using UnityEngine;
using System.Collections;

public class CoinsUp : MonoBehaviour {
    CoinHandler coinhandlerRef;
	// Use this for initialization
	void Start () {
        coinhandlerRef = GameObject.FindObjectOfType<CoinHandler>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (coinhandlerRef != null && coinhandlerRef.hit) { 
		gameObject.transform.Translate (Vector3.up * 0.12f, Space.World);
		// Starts a new delay coroutine every frame until the object deactivates; the first one to
		// finish ends the coin.
		StartCoroutine (delay ());
		this.gameObject.GetComponent<CircleCollider2D> ().enabled = false;
		}
	}
	IEnumerator delay()
	{
		yield return new WaitForSeconds(0.2f);
		this.gameObject.SetActive (false);
	}
}
