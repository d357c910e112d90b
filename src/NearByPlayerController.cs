using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Nearby;

/// <summary>
/// The online race over nearby connections. Instance is created on first access and kept by
/// DontDestroyOnLoad, since the connections outlive the scene load that starts the race.
/// </summary>
public class NearByPlayerController : KeptInstance<NearByPlayerController>, INearbyListener {

	// Message buffer sizes, in bytes, of a reliable and of an unreliable message.
	public readonly int _reliableMsgLength = 4096;
	public readonly int _unReliableMsgLength = 1168;

	// Endpoints in one race, the host included.
	const int players = 2;

	// Gets the decoded messages of the other players.
	public MPUpdateListener updateListener;

	// Set once every endpoint is connected and the race may begin.
	public bool isGameStarted;

	private string myEndPointId;
	private List<EndpointDetails> allEndPoints = new List<EndpointDetails>();

	// Null until we are connected.
	public string GetMyEndPointId()
	{
		return myEndPointId;
	}

	// Every endpoint in the race, ourselves included, in the same order on every device.
	public List<EndpointDetails> GetAllEndPoints()
	{
		return allEndPoints;
	}

	// Advertises a race and waits for players to connect.
	public void HostGame()
	{
		isGameStarted = false;
		MultiplayerUI.Instance.SetLobbyMessage("Waiting for a nearby player...");
		PlayGamesPlatform.Instance.Nearby.Advertise(PlayerPrefs.GetString("name", "Player"), players, this);
	}

	// Connects to a race advertised nearby.
	public void JoinGame()
	{
		isGameStarted = false;
		MultiplayerUI.Instance.SetLobbyMessage("Looking for a nearby race...");
		PlayGamesPlatform.Instance.Nearby.Discover(PlayerPrefs.GetString("name", "Player"), this);
	}

	public void OnConnectionResult(bool success)
	{
		if (!success)
			MultiplayerUI.Instance.SetLobbyMessage("No nearby race found");
	}

	// Checks whether the race can start and sets isGameStarted.
	public void CheckGameStart()
	{
		List<EndpointDetails> endPoints = PlayGamesPlatform.Instance.Nearby.Endpoints;
		if (endPoints.Count < players)
			return;
		isGameStarted = true;
		myEndPointId = PlayGamesPlatform.Instance.Nearby.LocalEndpointId;
		allEndPoints = endPoints;
		MultiplayerUI.Instance.MatchReady();
	}

	public void OnEndpointLost(string endpointId)
	{
		if (MultiplayerController.Listening(updateListener))
			updateListener.PlayerLeftRoom(endpointId);
	}

	public void OnDisconnected()
	{
		if (MultiplayerController.Listening(updateListener))
			updateListener.LeftRoomConfirmed();
	}

	public void OnMessageReceived(string endpointId, byte[] data)
	{
		if (MultiplayerController.Listening(updateListener))
			MultiplayerController.DecodeMessage(updateListener, endpointId, data);
	}

	// The Send* methods go to recipients, or to every connected endpoint when it is null.
	// Unreliable: sent every frame, a lost one is replaced by the next.
	public void SendMyUpdate(byte[] message, List<string> recipients)
	{
		Send(message, recipients);
	}

	public void SendTargetReached(byte[] message, List<string> recipients)
	{
		Send(message, recipients);
	}

	public void SendShoot(byte[] message, List<string> recipients)
	{
		Send(message, recipients);
	}

	public void SendRespawnOpponent(byte[] message, List<string> recipients)
	{
		Send(message, recipients);
	}

	public void SendFelldownOpponent(byte[] message, List<string> recipients)
	{
		Send(message, recipients);
	}

	public void SendAttackedByOpponent(byte[] message, List<string> recipients)
	{
		Send(message, recipients);
	}

	void Send(byte[] message, List<string> recipients)
	{
		PlayGamesPlatform.Instance.Nearby.Send(recipients, message);
	}

	// Our leaving is confirmed through LeftRoomConfirmed; when not connected it does nothing.
	public void LeaveGame()
	{
		PlayGamesPlatform.Instance.Nearby.Disconnect();
	}
}
