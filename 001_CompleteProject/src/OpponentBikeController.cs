using UnityEngine;

/// <summary>
/// An opponent's bike in an online race, moved by the messages GameManagerScript passes on.
/// </summary>
public class OpponentBikeController : MonoBehaviour {

	// Time.time of the last update heard; GameManagerScript drops the opponent after a silence.
	public float lastUpdateTime;
	// Share of the track covered, 0 at the start and 1 at the finish.
	public float progress;

	/// <summary>
	/// Paints the bike in colour n (1-based), the same colour on every device.
	/// </summary>
	public void SetBikeColor(int colorNum)
	{
	}

	/// <summary>
	/// The opponent's state from an update message; one older than the last applied is ignored.
	/// </summary>
	public void SetBikeInformation(int messageNum, float posX, float posY, float velX, float velY, float rotZ)
	{
	}

	// The opponent respawned.
	public void ResetBike()
	{
	}

	// The opponent's rider came off.
	public void Felldown()
	{
	}

	// The opponent fired from (posX, posY) along (dirX, dirY).
	public void ShootBullet(float posX, float posY, float dirX, float dirY)
	{
	}

	// Our shot hit the opponent.
	public void AttackedByOpponent()
	{
	}

	// The opponent left the race.
	public void HideCar()
	{
	}
}
