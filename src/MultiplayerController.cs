using UnityEngine;
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// The online race through a Google Play real-time room. Instance is created on first access and
/// kept by DontDestroyOnLoad, since the room outlives the scene load that starts the race.
/// </summary>
public class MultiplayerController : KeptInstance<MultiplayerController>, IRoomListener {

	// Packet sizes in bytes: version (1) and type (1), then the payload.
	public readonly int _updateMessageLength = 26;   // 'U': message number, pos x/y, vel x/y, rot z
	public readonly int _finishMessageLength = 6;    // 'F': finish time
	public readonly int _shootMessageLength = 18;    // 'S': pos x/y, dir x/y
	public readonly int _reSpawnMessageLength = 2;   // 'R'
	public readonly int _fellDownMessageLength = 2;  // 'D'
	public readonly int _attackedMessageLength = 2;  // 'A'

	// Opponents matched into one race.
	const int opponents = 1;

	// Gets the decoded messages of the other players.
	public MPUpdateListener updateListener;

	private string myParticipantId;
	private List<Participant> allPlayers = new List<Participant>();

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

	/// <summary>
	/// Signs in if needed, then asks for a quick match; the lobby shows how it goes and starts the
	/// race once every seat is taken.
	/// </summary>
	public void SignInAndStartMPGame()
	{
		if (PlayGamesPlatform.Instance.IsAuthenticated)
		{
			StartMatchMaking();
			return;
		}
		MultiplayerUI.Instance.SetLobbyMessage("Signing in...");
		PlayGamesPlatform.Instance.Authenticate((bool success) => {
			if (success)
				StartMatchMaking();
			else
				MultiplayerUI.Instance.SetLobbyMessage("Sign in failed");
		});
	}

	void StartMatchMaking()
	{
		MultiplayerUI.Instance.SetLobbyMessage("Waiting for an opponent...");
		PlayGamesPlatform.Instance.Rooms.AutoMatch(opponents, this);
	}

	public void OnRoomConnected(bool success)
	{
		if (!success)
		{
			MultiplayerUI.Instance.SetLobbyMessage("Could not join a room");
			return;
		}
		myParticipantId = PlayGamesPlatform.Instance.Rooms.Self.ParticipantId;
		// A copy: players who leave keep their place in the results.
		allPlayers = PlayGamesPlatform.Instance.Rooms.Participants;
		MultiplayerUI.Instance.MatchReady();
	}

	public void OnParticipantLeft(Participant participant)
	{
		if (Listening(updateListener))
			updateListener.PlayerLeftRoom(participant.ParticipantId);
	}

	public void OnLeftRoom()
	{
		if (Listening(updateListener))
			updateListener.LeftRoomConfirmed();
	}

	public void OnMessageReceived(string senderId, byte[] data)
	{
		if (Listening(updateListener))
			DecodeMessage(updateListener, senderId, data);
	}

	// A listener destroyed by a scene load hears nothing until the next race sets its own.
	public static bool Listening(MPUpdateListener listener)
	{
		return listener != null && !(listener is UnityEngine.Object && (UnityEngine.Object)listener == null);
	}

	/// <summary>
	/// A packet as GameManagerScript builds it (version, type, then the fields in the order they
	/// were added, in this machine's byte order) into the listener's call for its type.
	/// </summary>
	public static void DecodeMessage(MPUpdateListener listener, string senderId, byte[] data)
	{
		switch ((char)data[1])
		{
		case 'U':
			listener.UpdateReceived(senderId, BitConverter.ToInt32(data, 2), BitConverter.ToSingle(data, 6), BitConverter.ToSingle(data, 10),
				BitConverter.ToSingle(data, 14), BitConverter.ToSingle(data, 18), BitConverter.ToSingle(data, 22));
			break;
		case 'F':
			listener.TargetReached(senderId, BitConverter.ToSingle(data, 2));
			break;
		case 'S':
			listener.OpponentShootReceived(senderId, BitConverter.ToSingle(data, 2), BitConverter.ToSingle(data, 6),
				BitConverter.ToSingle(data, 10), BitConverter.ToSingle(data, 14));
			break;
		case 'R':
			listener.ReceivedRespawnOpponent(senderId);
			break;
		case 'D':
			listener.ReceivedFelldownOpponent(senderId);
			break;
		case 'A':
			listener.AttackedByOpponentReceived(senderId);
			break;
		}
	}

	// Unreliable: sent every frame, a lost one is replaced by the next.
	public void SendMyUpdate(byte[] message)
	{
		PlayGamesPlatform.Instance.Rooms.SendToAll(message);
	}

	public void SendTargetReached(byte[] message)
	{
		PlayGamesPlatform.Instance.Rooms.SendToAll(message);
	}

	public void SendShoot(byte[] message)
	{
		PlayGamesPlatform.Instance.Rooms.SendToAll(message);
	}

	public void SendRespawnOpponent(byte[] message)
	{
		PlayGamesPlatform.Instance.Rooms.SendToAll(message);
	}

	public void SendFelldownOpponent(byte[] message)
	{
		PlayGamesPlatform.Instance.Rooms.SendToAll(message);
	}

	public void SendAttackedByOpponent(byte[] message)
	{
		PlayGamesPlatform.Instance.Rooms.SendToAll(message);
	}

	// Our leaving is confirmed through LeftRoomConfirmed; out of a room it does nothing.
	public void LeaveGame()
	{
		PlayGamesPlatform.Instance.Rooms.Leave();
	}
}
