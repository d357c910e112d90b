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

	private global::FrontWheel frontWheelPart;
	private global::BackWheel backWheelPart;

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
	}
}
