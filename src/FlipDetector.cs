/*
 * Turns airborne stunts into coins. Each physics step it watches both wheels' grounded state and
 * tracks air time and the rotation count. On landing it pays an air bonus if the jump lasted long
 * enough. While airborne, every 200 degrees of net rotation either way counts as a flip, pays the
 * flip bonus and restarts the count. Bonus labels show a localized message for a delay, then
 * clear.
 */
using UnityEngine;
using System.Collections;

public class FlipDetector : MonoBehaviour {

	public CarController2D carController;
	public GameObject bikeRef;
	public AudiomanagerScript AudioManagerRef;
	public CarController2D bikeontroller;

	public int flip_points;
	public int air_points;
	
	int flipCount =0;
	int airCount =0;
	
	public float minAirTime;
	public CountRotations count;
	public ScoreKeeper scrMgr;
	
	public int flipBonus;
	public int airBonus;

	public UILabel airBonusText;
	public UILabel flipBonusText;

	public bool onAir;
	bool onLanded;
	
	float airTime;
	
	void Start () {

		// A zero minimum air time from the inspector falls back to 2 seconds.
		if(minAirTime == 0)
			minAirTime =2.0f;
			airBonusText.text = string.Empty;
			flipBonusText.text = string.Empty;
			airTime = 0.0f;
			flipCount =0;
			airCount =0;
	}	
	void FixedUpdate()
	{
		
		if(onAir)
		{
			// The count restarts after each flip, so 450° of steady rotation gives two flips with
			// 50° left over.
			if(count.nrOfRotations > 200 || count.nrOfRotations < -200)
			{
				flipCount++;
				count.Reset();
				scrMgr.coinOwned += flipBonus;
				StartCoroutine(BonusMessage(1.0f, "flipBonus"));
				Debug.Log("Flip Bonus: "+flipBonus);
				AudioManagerRef.CoinSound();
			}
		}
		
		if(onAir)
		{
			airTime += Time.deltaTime;
		}
		if(onLanded)
		{
			if(airTime > minAirTime)
			{
				// Air seconds are truncated before multiplying: 3.7 s with an airBonus of 10 pays
				// 30 coins.
				scrMgr.coinOwned += ((int)airTime * airBonus);
				AudioManagerRef.CoinSound();
				airCount++;
				StartCoroutine(BonusMessage(1.0f, "airBonus"));
			}
			
			// Landing is detected at the end of a step, so this payout runs on the following step.
			airTime = 0.0f;
			onLanded = false;
			air_points = airCount;
			flip_points = flipCount;
		}
		// Takeoff needs both wheels off the ground, while landing needs only one wheel back down.
		if(!bikeontroller.FrontWheel.IsGrounded && !bikeontroller.BackWheel.IsGrounded&& !onAir)
		{
			count.Reset();
			onAir = true;
		}
		else if(onAir)
		{
			if(bikeontroller.FrontWheel.IsGrounded || bikeontroller.BackWheel.IsGrounded)
			{
				onLanded = true;
				onAir = false;
			}
		}
	}
	void OnDisable()
	{
		// Labels are cleared on disable and again on enable, so no bonus message stays visible
		// across them.
		flipBonusText.text = string.Empty;
		airBonusText.text = string.Empty;
	}
	void OnEnable()
	{
		if(minAirTime == 0)
			minAirTime =2.0f;
		airBonusText.text = string.Empty;
		flipBonusText.text = string.Empty;
		airTime = 0.0f;
	}
	IEnumerator BonusMessage(float delay,string Bonustypes)
	{
		// Any other bonus type shows nothing.
		switch(Bonustypes)
		{
		case "airBonus":
			airBonusText.text = SmartLocalization.Selected_locale.pInstance.thisLanguageManager.GetTextValue("Air Bonus") + " +" + airBonus;
			yield return new WaitForSeconds(delay);
			airBonusText.text = string.Empty;
			break;
		case "flipBonus":
			flipBonusText.text = SmartLocalization.Selected_locale.pInstance.thisLanguageManager.GetTextValue("Flip Bonus") + " +" + flipBonus;
			yield return new WaitForSeconds(delay);
			flipBonusText.text = string.Empty;
			break;
		}
	
	}
}
