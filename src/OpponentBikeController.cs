using UnityEngine;

/// <summary>
/// An opponent's bike in an online race, moved by the messages GameManagerScript passes on.
/// </summary>
public class OpponentBikeController : MonoBehaviour {

	// Time.time of the last update heard; GameManagerScript drops the opponent after a silence.
	public float lastUpdateTime;
	// Share of the track covered, 0 at the start and 1 at the finish.
	public float progress;

	public SpriteRenderer bikeBody;
	public Color32[] bikeColors;
	// The rider on the bike, and the one lying down after a fall.
	public GameObject rider;
	public GameObject riderDown;
	// Shown for a moment when our shot hits the opponent.
	public GameObject blastEffect;

	private int lastMessageNum;
	private Rigidbody2D body;
	// The start and the finish, found at the first update after the level loaded.
	private GameObject start, finish;

	void Awake()
	{
		body = GetComponent<Rigidbody2D>();
		// Counted from its arrival, so a new opponent is not timed out before its first update.
		lastUpdateTime = Time.time;
	}

	/// <summary>
	/// Paints the bike in colour n (1-based), the same colour on every device.
	/// </summary>
	public void SetBikeColor(int colorNum)
	{
		bikeBody.color = bikeColors[(colorNum - 1) % bikeColors.Length];
	}

	/// <summary>
	/// The opponent's state from an update message; one older than the last applied is ignored.
	/// Between updates the bike goes on at the velocity sent.
	/// </summary>
	public void SetBikeInformation(int messageNum, float posX, float posY, float velX, float velY, float rotZ)
	{
		if (messageNum < lastMessageNum)
			return;
		lastMessageNum = messageNum;
		lastUpdateTime = Time.time;
		transform.position = new Vector3(posX, posY, 0f);
		transform.rotation = Quaternion.Euler(0f, 0f, rotZ);
		body.velocity = new Vector2(velX, velY);
		// Measured as the player's own progress is: along x from the start (the GameManager's
		// place, where every bike is reset) to the finish.
		if (finish == null)
		{
			start = GameObject.Find("GameManager");
			finish = GameObject.FindGameObjectWithTag("Finish");
		}
		if (start != null && finish != null)
			progress = (posX - start.transform.position.x) / (finish.transform.position.x - start.transform.position.x);
	}

	// The opponent respawned.
	public void ResetBike()
	{
		rider.SetActive(true);
		riderDown.SetActive(false);
	}

	// The opponent's rider came off.
	public void Felldown()
	{
		rider.SetActive(false);
		riderDown.SetActive(true);
		body.velocity = Vector2.zero;
	}

	// The opponent fired from (posX, posY) along (dirX, dirY).
	public void ShootBullet(float posX, float posY, float dirX, float dirY)
	{
		if (ShootController.pInstance != null)
			ShootController.pInstance.Shoot(new Vector3(posX, posY, 0f), new Vector3(dirX, dirY, 0f), gameObject);
	}

	// Our shot hit the opponent.
	public void AttackedByOpponent()
	{
		blastEffect.SetActive(true);
		Invoke("HideBlast", 1.0f);
	}

	void HideBlast()
	{
		blastEffect.SetActive(false);
	}

	// The opponent left the race.
	public void HideCar()
	{
		gameObject.SetActive(false);
	}
}
