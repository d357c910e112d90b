using UnityEngine;

/// <summary>
/// The bike, on the player's "Bigfoot" and on every AI bike. playerInput is pressed by the HUD
/// buttons (PressHandler) or by AIPlayer; the bike is driven only while Running and Enabled.
/// </summary>
public class CarController2D : MonoBehaviour {

	public enum PlayerStates
	{
		Running,
		Ready,
		Pause,
		Die,
		LevelFinish
	}

	[System.Serializable]
	public class PlayerInput
	{
		public bool throttle;
		public bool brake;
		public bool front;
		public bool back;
	}

	/// <summary>
	/// Ground contact of one wheel, as its FrontWheel or BackWheel component tracks it.
	/// </summary>
	public struct WheelState
	{
		public WheelState(bool isGrounded)
		{
			this.isGrounded = isGrounded;
		}

		private readonly bool isGrounded;
		public bool IsGrounded
		{
			get { return isGrounded; }
		}
	}

	public PlayerStates playerState = PlayerStates.Ready;
	public PlayerInput playerInput = new PlayerInput();
	public bool isUnderAIControl;
	// Cleared when the rider is down; set again on respawn.
	public bool Enabled = true;
	public bool IsBreak;
	public bool brake;
	// The player's rider is down.
	public static bool IsCrashed;
	// The ragdoll shown when the rider comes off.
	public GameObject CharacterDragable;

	public Color32[] bikeColors;
	public GameObject bikeBody;
	// Race and idle sounds; the AI bikes have none.
	public AudiomanagerScript AudioManagerRef;

	public float acceleration = 12f;
	public float maxSpeed = 14f;
	public float braking = 25f;
	public float rolling = 2f;
	public float gravity = 15f;
	public float leanRate = 150f;
	public float airLeanRate = 300f;
	public float wheelRadius = 0.5f;

	private Rigidbody2D body;
	private global::FrontWheel frontWheelPart;
	private global::BackWheel backWheelPart;
	private bool throttleSound;

	/// <summary>
	/// A missing wheel counts as grounded, so no air time is counted for it.
	/// </summary>
	public WheelState FrontWheel
	{
		get
		{
			if (frontWheelPart == null)
				frontWheelPart = GetComponentInChildren<global::FrontWheel>();
			return new WheelState(frontWheelPart == null || !frontWheelPart.isInAir);
		}
	}

	public WheelState BackWheel
	{
		get
		{
			if (backWheelPart == null)
				backWheelPart = GetComponentInChildren<global::BackWheel>();
			return new WheelState(backWheelPart == null || !backWheelPart.isInAir);
		}
	}

	/// <summary>
	/// Paints the bike in colour n (1-based), so every racer keeps one colour.
	/// </summary>
	public void SetBikeColor(int colorNum)
	{
		bikeBody.GetComponent<SpriteRenderer>().color = bikeColors[colorNum - 1];
	}

	/// <summary>
	/// Throttle pushes the bike along its heading and brake slows it while a wheel is on the
	/// ground; front and back lean it, around the other wheel on the ground and freely in the air.
	/// Out of the Running state (or with the rider down) nothing is driven, but the bike still falls
	/// and rests on the ground.
	/// </summary>
	void FixedUpdate()
	{
		if (body == null) body = GetComponent<Rigidbody2D>();
		if (frontWheelPart == null) frontWheelPart = GetComponentInChildren<global::FrontWheel>();
		if (backWheelPart == null) backWheelPart = GetComponentInChildren<global::BackWheel>();
		if (body.isKinematic || frontWheelPart == null || backWheelPart == null)
			return;
		bool drive = playerState == PlayerStates.Running && Enabled;
		float dt = Time.deltaTime;
		Transform front = frontWheelPart.transform, back = backWheelPart.transform;
		float frontGround, backGround;
		bool frontBelow = Ground(front.position, out frontGround), backBelow = Ground(back.position, out backGround);
		bool frontOn = frontBelow && front.position.y - wheelRadius <= frontGround + 0.2f;
		bool backOn = backBelow && back.position.y - wheelRadius <= backGround + 0.2f;
		Vector2 velocity = body.velocity;
		IsBreak = drive && playerInput.brake;
		if (frontOn || backOn)
		{
			// On one wheel the ground still stops the fall: no way down into it is kept.
			if (frontOn != backOn)
				velocity.y = Mathf.Max(velocity.y, 0);
			// Along the ground under both wheels; on one wheel (a wheelie, an edge) on the way it goes,
			// or along its heading when it goes no way forward.
			Vector2 along = frontOn && backOn ? new Vector2(front.position.x - back.position.x, frontGround - backGround).normalized
				: Vector2.Dot(velocity, transform.right) > 0.01f ? velocity.normalized : (Vector2)transform.right;
			float speed = Vector2.Dot(velocity, along);
			if (drive && playerInput.throttle)
				speed += acceleration * dt;
			else
				speed = Mathf.MoveTowards(speed, 0, (IsBreak ? braking : rolling) * dt);
			velocity = along * Mathf.Clamp(speed, -maxSpeed / 3, maxSpeed);
			if (drive && playerInput.back && backOn)
				Turn(back.position, leanRate * dt);
			else if (drive && playerInput.front && frontOn)
				Turn(front.position, -leanRate * dt);
			else if (frontOn && backOn)
				// Settles onto the slope under both wheels.
				Turn(back.position, Mathf.Clamp(Mathf.DeltaAngle(transform.eulerAngles.z, Mathf.Atan2(along.y, along.x) * Mathf.Rad2Deg), -leanRate * dt, leanRate * dt));
			// The unsupported end sinks while the bike is driven.
			else if (drive && backOn)
				Turn(back.position, -leanRate / 2 * dt);
			else if (drive)
				Turn(front.position, leanRate / 2 * dt);
			// The wheel that needs it most rests on the ground, and none is inside it.
			float lift = float.MinValue;
			if (Ground(front.position, out frontGround)) lift = frontGround + wheelRadius - 0.02f - front.position.y;
			if (Ground(back.position, out backGround)) lift = Mathf.Max(lift, backGround + wheelRadius - 0.02f - back.position.y);
			if (lift > float.MinValue && lift < 2.5f)
				transform.position += new Vector3(0, lift, 0);
		}
		else
		{
			velocity.y -= gravity * dt;
			if (drive && playerInput.back)
				transform.Rotate(0, 0, airLeanRate * dt);
			else if (drive && playerInput.front)
				transform.Rotate(0, 0, -airLeanRate * dt);
		}
		body.velocity = velocity;
		PlaySound(drive && playerInput.throttle);
	}

	/// <summary>
	/// The top of the ground under a wheel (from a little above it down).
	/// </summary>
	bool Ground(Vector3 wheel, out float top)
	{
		top = 0;
		foreach (RaycastHit2D hit in Physics2D.RaycastAll(wheel + new Vector3(0, 3, 0), -Vector2.up, 30, 1 << LayerMask.NameToLayer("Ground")))
		{
			if (!hit.collider.isTrigger && hit.collider.transform.parent != null && hit.collider.transform.parent.CompareTag("Ground"))
			{
				top = hit.point.y;
				return true;
			}
		}
		return false;
	}

	void Turn(Vector3 pivot, float angle)
	{
		Vector3 offset = transform.position - pivot;
		transform.position = pivot + Quaternion.Euler(0, 0, angle) * offset;
		transform.Rotate(0, 0, angle);
	}

	void PlaySound(bool racing)
	{
		if (AudioManagerRef == null || racing == throttleSound)
			return;
		throttleSound = racing;
		if (racing)
			AudioManagerRef.BikeRaceSound();
		else
			AudioManagerRef.BikeIdleSound();
	}
}
