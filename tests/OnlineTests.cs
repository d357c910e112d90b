using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// Online races (in a room and nearby): the test plays the other participant through the relay
/// (stubs/RoomServer), sending packets built as GameManagerScript builds them.
/// </summary>
public class OnlineTests : IDisposable
{
	static readonly IPEndPoint RelayAt;

	// Before the first test: the game's stand-ins find the relay through the setting.
	static OnlineTests()
	{
		RelayAt = new RoomServer.Relay(new IPEndPoint(IPAddress.Loopback, 0)).Start();
		Environment.SetEnvironmentVariable("ROOM_SERVER", RelayAt.ToString());
		Environment.SetEnvironmentVariable("PLAY_GAMES_USER", "Me");
	}

	/// <summary>The other participant: joins the relay room and sends and receives raw packets.</summary>
	class Rival : IDisposable
	{
		readonly TcpClient client = new TcpClient { NoDelay = true };
		readonly BinaryWriter writer;
		public readonly ConcurrentQueue<byte[]> Got = new ConcurrentQueue<byte[]>();
		public readonly ConcurrentQueue<string> Gone = new ConcurrentQueue<string>();
		public volatile string Id;
		public int Num;

		public Rival(string room, byte mode)
		{
			client.Connect(RelayAt);
			writer = new BinaryWriter(client.GetStream());
			writer.Write((byte)'J'); writer.Write(room); writer.Write("Rival"); writer.Write(2); writer.Write(mode);
			writer.Flush();
			new Thread(Read) { IsBackground = true }.Start();
			SpinWait.SpinUntil(() => Id != null, 2000);
		}

		void Read()
		{
			BinaryReader r = new BinaryReader(client.GetStream());
			try
			{
				while (true)
				{
					char kind = (char)r.ReadByte();
					if (kind == 'Y') Id = r.ReadString();
					else if (kind == 'P') { r.ReadString(); r.ReadString(); }
					else if (kind == 'M') { r.ReadString(); Got.Enqueue(r.ReadBytes(r.ReadInt32())); }
					else if (kind == 'L') Gone.Enqueue(r.ReadString());
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}

		public void Send(char type, params object[] fields)
		{
			List<byte> p = new List<byte> { 1, (byte)type };
			foreach (object f in fields) p.AddRange(f is int i ? BitConverter.GetBytes(i) : BitConverter.GetBytes((float)f));
			writer.Write((byte)'M'); writer.Write(0); writer.Write(p.Count); writer.Write(p.ToArray());
			writer.Flush();
		}

		public void Ride(float x) { Send('U', ++Num, x, 1f, 0f, 0f, 0f); }

		public void Dispose() { client.Close(); }
	}

	public void Dispose()
	{
		PlayGamesPlatform.Instance.Rooms.Leave();
		PlayGamesPlatform.Instance.Nearby.Disconnect();
	}

	/// <summary>Runs game time; a riding rival sends its update every frame; each frame waits a moment for the relay.</summary>
	static void Run(float seconds, Rival rival = null, float x = 0)
	{
		for (int i = 0; i < Math.Round(seconds / Host.FrameTime); i++)
		{
			if (rival != null) rival.Ride(x);
			Thread.Sleep(1);
			Host.Frame();
		}
	}

	/// <summary>A quick-match room race with the rival, past the booster panel.</summary>
	static Rival StartRace()
	{
		Play.Start();
		Play.PastNamePrompt();
		Rival rival = new Rival("quick-match", RoomServer.Relay.AutoMatch);
		Play.Do("click GoogleServices", "click OnlineRace");
		Play.Until(() => Scene.MultiplayerPositionHUD.activeInHierarchy);
		Play.Do("click Close");
		return rival;
	}

	static OpponentBikeController Opponent() { return Host.SceneObjects().Select(go => go.GetComponent<OpponentBikeController>()).First(o => o != null); }

	static void Throttle(bool down) { UICamera.Press(Commands.Find("Throttle"), down); }

	[Fact]
	public void OnlineRaceThroughTheRoom()
	{
		using Rival rival = StartRace();
		Assert.Contains("\"3\"", Commands.View());
		Assert.Contains("MultiplayerPosition_HUD: \"1.Rival\" \"2.You\"", Commands.View());
		Run(3.5f, rival, 0);
		Assert.True(RetainedUserPicksScript.Instance.isMPGameStarted);

		// The rival's falls and respawns are mirrored.
		rival.Send('D');
		Play.Until(() => Commands.View().Contains("Rival fell Down") && Commands.View().Contains("fallen"), 30, () => rival.Ride(0));
		rival.Send('R');
		Play.Until(() => Opponent().rider.activeSelf, 30, () => rival.Ride(0));

		// The rival's shot knocks us off: it hears our fall, the hit and, after the 3-2-1, our respawn.
		rival.Send('S', -3f, 1f, 1f, 0f);
		Play.Until(() => rival.Got.Any(p => p[1] == 'R'), 30, () => rival.Ride(0));
		Assert.Equal("DAR", string.Concat(rival.Got.Where(p => p[1] != 'U').Select(p => (char)p[1])));

		// Our shot reaches the rival; its hit shows on the opponent bike.
		Run(0.6f, rival, 0);
		Play.Do("key W");
		Play.Until(() => rival.Got.Any(p => p[1] == 'S'), 30, () => rival.Ride(0));
		byte[] shot = rival.Got.First(p => p[1] == 'S');
		Assert.Equal(new[] { 18f, 1f, 0f }, new[] { shot.Length, BitConverter.ToSingle(shot, 10), BitConverter.ToSingle(shot, 14) });
		rival.Send('A');
		Play.Until(() => Opponent().blastEffect.activeSelf, 30, () => rival.Ride(0));

		// The opponent bike stands where the rival says; we ride past it.
		Play.Until(() => Mathf.Abs(Opponent().transform.position.x - 2) < 0.01f, 30, () => rival.Ride(2));
		Throttle(true);
		Play.Until(() => Commands.View().Contains("You Overtakes Rival"), 30, () => rival.Ride(2));
		Assert.Contains("MultiplayerPosition_HUD: \"1.You\" \"2.Rival\"", Commands.View());
		Play.Until(() => Scene.MultiplayerGameOverHUD.activeSelf, 30, () => rival.Ride(2));
		Throttle(false);
		string view = Commands.View();
		Assert.Contains("\"You Finished 1st!\" \"1. Me\"", view);
		Assert.Contains("\"2. Waiting for Result\" \"--:--:--\"", view);
		byte[] finish = rival.Got.Last(p => p[1] == 'F');
		Assert.Equal(6, finish.Length);
		Assert.Equal(Scene.GamePlay.currentTime, BitConverter.ToSingle(finish, 2));
		Assert.All(rival.Got.Where(p => p[1] == 'U'), p => Assert.Equal(26, p.Length));

		// The rival finishes later with a better time: ranked by time, our row in its colour.
		rival.Send('F', 5f);
		Play.Until(() => Commands.View().Contains("\"1. Rival\" \"00:05:00\" \"2. Me\""), 30, () => rival.Ride(2));
		Assert.Equal(Scene.Manager.labelColors[1], (Color32)Scene.MultiplayerGameOverHUD.transform.FindChild("Row2/Name").GetComponent<UILabel>().color);
		Run(4.5f);
		Assert.Single(rival.Gone);
	}

	[Fact]
	public void NearbyRaceHostedAndRiddenByTheAIWhileTheRivalLeaves()
	{
		Play.Start();
		Play.PastNamePrompt();
		Play.Do("click GoogleServices", "click JoinNearby");
		Play.Until(() => Commands.View().Contains("\"No nearby race found\""));

		Assert.Contains("\"AI rider: ON\"", Play.Do("click MultiplayerAI", "click HostNearby"));
		Play.Until(() => PlayGamesPlatform.Instance.Nearby.LocalEndpointId != null);
		Assert.False(NearByPlayerController.Instance.isGameStarted);
		using Rival rival = new Rival("nearby", RoomServer.Relay.JoinHost);
		Play.Until(() => Scene.MultiplayerPositionHUD.activeInHierarchy);
		Assert.True(NearByPlayerController.Instance.isGameStarted);
		Assert.Contains("MultiplayerPosition_HUD: \"1.You\" \"2.Rival\"", Play.Do("click Close"));
		Run(2.9f, rival, 0);
		Assert.False(Scene.Motor.isUnderAIControl);
		Run(0.2f, rival, 0);
		Assert.True(Scene.Motor.isUnderAIControl);

		rival.Dispose();
		Play.Until(() => Commands.View().Contains("Rival Left"));
		Assert.False(Opponent().gameObject.activeSelf);
		Play.Until(() => Scene.MultiplayerGameOverHUD.activeSelf);
		Assert.Contains("\"1. Player\" \"" + Scene.Over.FormatTime(Scene.GamePlay.currentTime) + "\" \"2. Rival\" \"Left\"", Commands.View());
		// Finished, with the only rival gone, the race is over and we leave.
		Play.Until(() => PlayGamesPlatform.Instance.Nearby.LocalEndpointId == null, 7);
		Assert.False(Scene.MultiplayerPositionHUD.activeSelf);
	}

	[Fact]
	public void OlderUpdatesAreIgnoredAndASilentRivalTimesOut()
	{
		using Rival rival = StartRace();
		rival.Send('U', 5, 10f, 1f, 0f, 0f, 0f);
		rival.Send('U', 4, 20f, 1f, 0f, 0f, 0f);
		rival.Send('D');
		Play.Until(() => !Opponent().rider.activeSelf);
		Assert.Equal(10f, Opponent().transform.position.x);
		rival.Send('U', 6, 30f, 1f, 0f, 0f, 0f);
		Play.Until(() => Opponent().transform.position.x == 30f);

		Run(9.5f);
		Assert.True(Opponent().gameObject.activeSelf);
		Run(1.5f);
		Assert.Contains("\"Rival Left\"", Commands.View());
		Assert.False(Opponent().gameObject.activeSelf);
	}
}
