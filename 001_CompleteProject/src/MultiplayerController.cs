using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// The online race through a Google Play real-time room. Instance is created on first access and
/// kept by DontDestroyOnLoad, since the room outlives the scene load that starts the race.
/// </summary>
public class MultiplayerController : MonoBehaviour {

	// Packet sizes in bytes: version (1) and type (1), then the payload.
	public readonly int _updateMessageLength = 26;   // 'U': message number, pos x/y, vel x/y, rot z
	public readonly int _finishMessageLength = 6;    // 'F': finish time
	public readonly int _shootMessageLength = 18;    // 'S': pos x/y, dir x/y
	public readonly int _reSpawnMessageLength = 2;   // 'R'
	public readonly int _fellDownMessageLength = 2;  // 'D'
	public readonly int _attackedMessageLength = 2;  // 'A'

	// Gets the decoded messages of the other players.
	public MPUpdateListener updateListener;

	private string myParticipantId;
	private List<Participant> allPlayers = new List<Participant>();

	private static MultiplayerController mInstance = null;
	public static MultiplayerController Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("MultiplayerController");
				mInstance = go.AddComponent<MultiplayerController>();
				DontDestroyOnLoad(go);
			}
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (mInstance != this)
		{
			Destroy(gameObject);
		}
	}

	// Null until we are in a room.
	public string GetMyParticipantId()
	{
		return myParticipantId;
	}

	// Everyone in the room, ourselves included, in the same order on every device.
	public List<Participant> GetAllPlayers()
	{
		return allPlayers;
	}

	// Unreliable: sent every frame, a lost one is replaced by the next.
	public void SendMyUpdate(byte[] message)
	{
	}

	public void SendTargetReached(byte[] message)
	{
	}

	public void SendShoot(byte[] message)
	{
	}

	public void SendRespawnOpponent(byte[] message)
	{
	}

	public void SendFelldownOpponent(byte[] message)
	{
	}

	public void SendAttackedByOpponent(byte[] message)
	{
	}

	public void LeaveGame()
	{
	}
}
