using UnityEngine;

/// <summary>
/// The rider's body trigger, child "bodyTrigger" of each bike. It reports the end of a race for
/// that rider: OnWin when it finishes, OnLose when it is out.
/// </summary>
public class BodyTrigger_ : MonoBehaviour {

	public delegate void GameOverHandler(bool isAI);
	public static event GameOverHandler OnWin;
	public static event GameOverHandler OnLose;

	// The ragdoll shown when the rider comes off.
	public GameObject CharacterDragable;

	/// <summary>
	/// The rider crossed the finish.
	/// </summary>
	public void Finish()
	{
	}

	/// <summary>
	/// The rider is out of the race (stuck for good).
	/// </summary>
	public void CallOnLose()
	{
	}

	/// <summary>
	/// The rider is knocked off the bike.
	/// </summary>
	public void PlayerCrashed()
	{
	}
}
