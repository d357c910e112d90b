// Stand-in for the Google Play Games plugin's sign-in, real-time rooms and nearby connections (GooglePlayGames):
// plain, only what MultiplayerController and NearByPlayerController call. Players meet through the room relay
// (stubs/RoomServer) at the address the setting ROOM_SERVER holds (default 127.0.0.1:7780, this machine), so
// two starts on this machine race each other. Every event reaches the game on the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Nearby;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

		public bool IsAuthenticated { get; private set; }
		public string UserName { get; private set; }
		public readonly RoomClient Rooms = new RoomClient();
		public readonly NearbyClient Nearby = new NearbyClient();

		/// <summary>Signs in as the account the setting PLAY_GAMES_USER names, else the machine's user; calls back next frame.</summary>
		public void Authenticate(Action<bool> callback)
		{
			UserName = Environment.GetEnvironmentVariable("PLAY_GAMES_USER") ?? Environment.UserName;
			IsAuthenticated = true;
			Console.WriteLine("[Play Games] signed in as " + UserName);
			Host.Post(() => callback(true));
		}
	}

	/// <summary>
	/// One player's link to the relay: joins a room, reads on its own thread and posts every event to the frame
	/// loop. Members (id, name) are kept in join order, ourselves included, the same order on every device.
	/// </summary>
	class RelayLink
	{
		public readonly List<KeyValuePair<string, string>> Members = new List<KeyValuePair<string, string>>();
		public string MyId;
		public Action<bool> Joined;
		public Action Full;
		public Action<string> MemberLeft;
		public Action<string, byte[]> Received;
		public Action Dropped;

		TcpClient client;
		BinaryWriter writer;
		volatile bool closed;

		public void Join(string room, string name, int capacity, byte mode)
		{
			new Thread(() => Run(room, name, capacity, mode)) { IsBackground = true }.Start();
		}

		void Run(string room, string name, int capacity, byte mode)
		{
			bool joined = false;
			try
			{
				string address = Environment.GetEnvironmentVariable("ROOM_SERVER") ?? "127.0.0.1:7780";
				client = new TcpClient { NoDelay = true };
				client.Connect(IPEndPoint.Parse(address));
				BinaryReader r = new BinaryReader(client.GetStream());
				lock (this)
				{
					writer = new BinaryWriter(client.GetStream());
					writer.Write((byte)'J'); writer.Write(room); writer.Write(name); writer.Write(capacity); writer.Write(mode);
					writer.Flush();
				}
				while (!closed)
				{
					char kind = (char)r.ReadByte();
					if (kind == 'Y')
					{
						string id = r.ReadString();
						joined = true;
						Post(() => { MyId = id; Joined(true); });
					}
					else if (kind == 'N')
					{
						Host.Post(() => Joined(false));
						Close();
					}
					else if (kind == 'P')
					{
						string id = r.ReadString(), member = r.ReadString();
						Post(() =>
						{
							Members.Add(new KeyValuePair<string, string>(id, member));
							if (Members.Count == capacity && Full != null) Full();
						});
					}
					else if (kind == 'M')
					{
						string sender = r.ReadString();
						byte[] payload = r.ReadBytes(r.ReadInt32());
						Post(() => Received(sender, payload));
					}
					else if (kind == 'L')
					{
						string id = r.ReadString();
						Post(() => { Members.RemoveAll(m => m.Key == id); MemberLeft(id); });
					}
				}
			}
			catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
			{
				if (!closed) Console.WriteLine("[Play Games] room service: " + (joined ? "connection lost" : "not reachable"));
				Post(() => { if (joined) Dropped(); else Joined(false); });
			}
		}

		void Post(Action action) { Host.Post(() => { if (!closed) action(); }); }

		/// <summary>To the listed members, or to all the others when the list is null or empty.</summary>
		public void Send(List<string> recipients, byte[] payload)
		{
			lock (this)
			{
				if (writer == null || closed) return;
				try
				{
					writer.Write((byte)'M');
					writer.Write(recipients == null ? 0 : recipients.Count);
					if (recipients != null) foreach (string id in recipients) writer.Write(id);
					writer.Write(payload.Length);
					writer.Write(payload);
					writer.Flush();
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
			}
		}

		/// <summary>Leaves the room at once; nothing more is reported.</summary>
		public void Close()
		{
			closed = true;
			lock (this)
			{
				try
				{
					if (writer != null) { writer.Write((byte)'L'); writer.Flush(); }
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
				if (client != null) client.Close();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>What a real-time room tells its player, on the frame loop.</summary>
	public interface IRoomListener
	{
		// Every seat is taken (true), or no room could be joined (false).
		void OnRoomConnected(bool success);
		void OnParticipantLeft(Participant participant);
		// We left the room, or lost it.
		void OnLeftRoom();
		void OnMessageReceived(string senderId, byte[] data);
	}

	/// <summary>Real-time rooms: auto-matching into a shared room, messages to the others, leaving.</summary>
	public class RoomClient
	{
		RelayLink link;
		IRoomListener listener;

		/// <summary>Joins a room with that many opponents (a new room replaces the one we are in).</summary>
		public void AutoMatch(int opponents, IRoomListener roomListener)
		{
			if (link != null) link.Close();
			listener = roomListener;
			RelayLink l = link = new RelayLink();
			l.Joined = ok => { if (!ok) { link = null; listener.OnRoomConnected(false); } };
			l.Full = () => listener.OnRoomConnected(true);
			l.MemberLeft = id => listener.OnParticipantLeft(new Participant(id, Name(l, id)));
			l.Received = (id, data) => listener.OnMessageReceived(id, data);
			l.Dropped = () => { link = null; listener.OnLeftRoom(); };
			Console.WriteLine("[Play Games] looking for " + opponents + " opponent(s)");
			l.Join("quick-match", PlayGamesPlatform.Instance.UserName, opponents + 1, 0);
		}

		static string Name(RelayLink l, string id) { return l.Members.Where(m => m.Key == id).Select(m => m.Value).FirstOrDefault() ?? id; }

		public Participant Self { get { return link == null ? null : new Participant(link.MyId, PlayGamesPlatform.Instance.UserName); } }

		/// <summary>Everyone in the room, ourselves included, in join order.</summary>
		public List<Participant> Participants
		{
			get { return link == null ? new List<Participant>() : link.Members.Select(m => new Participant(m.Key, m.Value)).ToList(); }
		}

		public void SendToAll(byte[] data) { if (link != null) link.Send(null, data); }

		public void Leave()
		{
			if (link == null) return;
			link.Close();
			link = null;
			Console.WriteLine("[Play Games] left the room");
			Host.Post(listener.OnLeftRoom);
		}
	}
}

namespace GooglePlayGames.BasicApi.Nearby
{
	/// <summary>What nearby connections tell their player, on the frame loop.</summary>
	public interface INearbyListener
	{
		// Advertising or connected to a host (true), or no host found (false).
		void OnConnectionResult(bool success);
		void OnEndpointLost(string endpointId);
		// We disconnected, or lost the connection.
		void OnDisconnected();
		void OnMessageReceived(string endpointId, byte[] data);
	}

	/// <summary>Nearby connections: a host advertises a race, others connect to it; messages between endpoints.</summary>
	public class NearbyClient
	{
		RelayLink link;
		INearbyListener listener;

		/// <summary>Advertises a race for that many endpoints, ourselves included.</summary>
		public void Advertise(string name, int endpoints, INearbyListener nearbyListener) { Open(name, endpoints, 1, nearbyListener); }

		/// <summary>Connects to a host advertising nearby.</summary>
		public void Discover(string name, INearbyListener nearbyListener) { Open(name, 0, 2, nearbyListener); }

		void Open(string name, int endpoints, byte mode, INearbyListener nearbyListener)
		{
			if (link != null) link.Close();
			listener = nearbyListener;
			RelayLink l = link = new RelayLink();
			l.Joined = ok => { if (!ok) link = null; listener.OnConnectionResult(ok); };
			l.MemberLeft = listener.OnEndpointLost;
			l.Received = listener.OnMessageReceived;
			l.Dropped = () => { link = null; listener.OnDisconnected(); };
			Console.WriteLine(mode == 1 ? "[Nearby] advertising as " + name : "[Nearby] discovering as " + name);
			l.Join("nearby", name, endpoints, mode);
		}

		public string LocalEndpointId { get { return link == null ? null : link.MyId; } }

		/// <summary>The connected endpoints, ourselves included, in the order they connected.</summary>
		public List<EndpointDetails> Endpoints
		{
			get { return link == null ? new List<EndpointDetails>() : link.Members.Select(m => new EndpointDetails(m.Key, m.Value)).ToList(); }
		}

		/// <summary>To the listed endpoints, or to every connected one when the list is null.</summary>
		public void Send(List<string> endpointIds, byte[] data) { if (link != null) link.Send(endpointIds, data); }

		public void Disconnect()
		{
			if (link == null) return;
			link.Close();
			link = null;
			Console.WriteLine("[Nearby] disconnected");
			Host.Post(listener.OnDisconnected);
		}
	}
}
