/*
 * Counts coins the rider touches and adds a CoinsUp component to each one. It also plays the coin
 * sound and updates the ScoreKeeper found at start.
 */
using UnityEngine;

public class CoinHandler : MonoBehaviour {

	public AudiomanagerScript AudioManagerRef;	
	ScoreKeeper scoreKeeperRef;
	FlipDetector flipDetectorRef;
	public bool hit;
	public  int coinsPicked;
	
	void Start () 
	{
		scoreKeeperRef = FindObjectOfType(typeof(ScoreKeeper)) as ScoreKeeper;
		flipDetectorRef = FindObjectOfType(typeof(FlipDetector)) as FlipDetector;
		coinsPicked = 0;
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.CompareTag("Coin"))
		{
			coinsPicked++;
			hit = true;
			other.gameObject.AddComponent<CoinsUp>();
			// Without a ScoreKeeper the coin is still counted, but no sound plays and the score
			// isn't updated.
			if(scoreKeeperRef != null )
			{
				AudioManagerRef.CoinSound();
				scoreKeeperRef.CoinUpdate(false);
			}
			else
			{
				Debug.LogError("ScoreKeeper Missing!");
			}
			
		}
	}
}
