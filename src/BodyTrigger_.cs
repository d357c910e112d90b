using UnityEngine;

/// <summary>
/// The rider's body trigger, child "bodyTrigger" of each bike. It reports the end of a race for
/// that rider: OnWin when it finishes, OnLose when it is out; its head touching the ground
/// knocks the rider off.
/// </summary>
public class BodyTrigger_ : MonoBehaviour {

	public delegate void GameOverHandler(bool isAI);
	public static event GameOverHandler OnWin;
	public static event GameOverHandler OnLose;

	// The ragdoll shown when the rider comes off.
	public GameObject CharacterDragable;

	bool isAI
	{
		get { return transform.root.CompareTag("AI"); }
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (!other.isTrigger && other.transform.parent != null && other.transform.parent.CompareTag("Ground"))
			PlayerCrashed();
	}

	/// <summary>
	/// The rider crossed the finish: a win when he placed within the clearing places (always in
	/// a multiplayer race).
	/// </summary>
	public void Finish()
	{
		if (RetainedUserPicksScript.Instance.multiplayerGame || AIManager.pInstance.noOfPlayersFinished <= AIManager.pInstance.minimumPositionToClear)
		{
			if (OnWin != null) OnWin(isAI);
		}
		else
			CallOnLose();
	}

	/// <summary>
	/// The rider is out of the race (stuck for good).
	/// </summary>
	public void CallOnLose()
	{
		if (OnLose != null) OnLose(isAI);
	}

	/// <summary>
	/// The rider is knocked off the bike: the ragdoll replaces him and his respawn is prepared.
	/// </summary>
	public void PlayerCrashed()
	{
		CarController2D bike = GetComponentInParent<CarController2D>();
		if (bike.playerState != CarController2D.PlayerStates.Running || !bike.Enabled)
			return;
		bike.playerState = CarController2D.PlayerStates.Die;
		bike.Enabled = false;
		bike.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		transform.parent.FindChild("2D ragdoll side view").gameObject.SetActive(false);
		CharacterDragable.SetActive(true);
		AudiomanagerScript audio = FindObjectOfType<AudiomanagerScript>();
		if (audio != null)
			audio.CrashSound();
		if (isAI)
		{
			bike.GetComponent<AIController>().SetRespawnPosition();
		}
		else
		{
			CarController2D.IsCrashed = true;
			bike.GetComponent<ResetBikePosition>().AssignPlayerPosition();
			if (RetainedUserPicksScript.Instance.multiplayerGame)
				GameManagerScript.pInstance.SendFellDownOpponent();
			else
				// The 3-2-1 while the respawn waits; in a multiplayer race the lose handler runs it.
				GameOverScript.pInstance.StartCoroutine(GameOverScript.pInstance.DelayTime());
		}
		CallOnLose();
	}
}
