using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Nearby;

/// <summary>
/// The online race over nearby connections. Instance is created on first access and kept by
/// DontDestroyOnLoad, since the connections outlive the scene load that starts the race.
/// </summary>
public class NearByPlayerController : MonoBehaviour {

	// Largest payloads, in bytes, of a reliable and of an unreliable message.
	public readonly int _reliableMsgLength = 4096;
	public readonly int _unReliableMsgLength = 1168;

	// Gets the decoded messages of the other players.
	public MPUpdateListener updateListener;

	// Set once every endpoint is connected and the race may begin.
	public bool isGameStarted;

	private string myEndPointId;
	private List<EndpointDetails> allEndPoints = new List<EndpointDetails>();

	private static NearByPlayerController mInstance = null;
	public static NearByPlayerController Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("NearByPlayerController");
				mInstance = go.AddComponent<NearByPlayerController>();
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

	// Checks whether the race can start and sets isGameStarted.
	public void CheckGameStart()
	{
	}

	// The Send* methods go to recipients, or to every connected endpoint when it is null.
	// Unreliable: sent every frame, a lost one is replaced by the next.
	public void SendMyUpdate(byte[] message, List<string> recipients)
	{
	}

	public void SendTargetReached(byte[] message, List<string> recipients)
	{
	}

	public void SendShoot(byte[] message, List<string> recipients)
	{
	}

	public void SendRespawnOpponent(byte[] message, List<string> recipients)
	{
	}

	public void SendFelldownOpponent(byte[] message, List<string> recipients)
	{
	}

	public void SendAttackedByOpponent(byte[] message, List<string> recipients)
	{
	}

	public void LeaveGame()
	{
	}
}
