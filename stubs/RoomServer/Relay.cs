// Stand-in for the online room service behind Google Play Games' real-time rooms and nearby connections: a
// small loopback relay. Players join a room by name; each message goes to the others in the room; a player
// leaving (or dropping) is told to the others.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RoomServer
{
	/// <summary>
	/// Frames on a TCP stream, both ways a kind byte and then fields as BinaryWriter writes them.
	/// To the relay:   'J' room, name, capacity (int), mode (byte: AutoMatch, Host, JoinHost);
	///                 'M' recipients (int n, n ids; none = all the others), payload (int length, bytes); 'L' leave.
	/// From the relay: 'Y' your id; 'N' no room to join; 'P' id, name (the members, in join order);
	///                 'M' sender id, payload; 'L' id (that member left).
	/// A room takes members until it holds its capacity, then is closed to newcomers.
	/// </summary>
	public class Relay
	{
		public const byte AutoMatch = 0, Host = 1, JoinHost = 2;

		class Member { public string Id, Name; public BinaryWriter Out; public Room Room; }
		class Room { public string Name; public int Capacity; public bool Closed; public List<Member> Members = new List<Member>(); }

		readonly TcpListener listener;
		readonly List<Room> rooms = new List<Room>();
		int nextId;

		public Relay(IPEndPoint address) { listener = new TcpListener(address); }

		/// <summary>Starts listening; returns the address bound (port 0 picks a free one).</summary>
		public IPEndPoint Start()
		{
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
			return (IPEndPoint)listener.LocalEndpoint;
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					client.NoDelay = true;
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		void Serve(TcpClient client)
		{
			Member me = null;
			try
			{
				using (client)
				{
					NetworkStream stream = client.GetStream();
					BinaryReader r = new BinaryReader(stream);
					BinaryWriter w = new BinaryWriter(stream);
					while (true)
					{
						byte kind = r.ReadByte();
						if (kind == 'J' && me == null) me = Join(r.ReadString(), r.ReadString(), r.ReadInt32(), r.ReadByte(), w);
						else if (kind == 'M')
						{
							int n = r.ReadInt32();
							List<string> to = new List<string>();
							for (int i = 0; i < n; i++) to.Add(r.ReadString());
							byte[] payload = r.ReadBytes(r.ReadInt32());
							if (me != null) Pass(me, to, payload);
						}
						else if (kind == 'L') break;
					}
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			finally
			{
				if (me != null) Leave(me);
			}
		}

		Member Join(string roomName, string name, int capacity, byte mode, BinaryWriter w)
		{
			lock (rooms)
			{
				Room room = mode == Host ? null : rooms.Find(x => x.Name == roomName && !x.Closed);
				if (room == null)
				{
					if (mode == JoinHost)
					{
						Write(w, 'N');
						return null;
					}
					room = new Room { Name = roomName, Capacity = capacity };
					rooms.Add(room);
				}
				Member me = new Member { Id = "p" + (++nextId), Name = name, Out = w, Room = room };
				Write(w, 'Y', me.Id);
				foreach (Member m in room.Members) Write(w, 'P', m.Id, m.Name);
				room.Members.Add(me);
				foreach (Member m in room.Members) Write(m.Out, 'P', me.Id, me.Name);
				room.Closed = room.Members.Count >= room.Capacity;
				Console.WriteLine("[Room] " + roomName + ": " + me.Id + " (" + name + ") joined, " + room.Members.Count + "/" + room.Capacity);
				return me;
			}
		}

		void Pass(Member from, List<string> to, byte[] payload)
		{
			lock (rooms)
			{
				foreach (Member m in from.Room.Members)
				{
					if (m == from || (to.Count > 0 && !to.Contains(m.Id))) continue;
					try
					{
						m.Out.Write((byte)'M');
						m.Out.Write(from.Id);
						m.Out.Write(payload.Length);
						m.Out.Write(payload);
						m.Out.Flush();
					}
					catch (IOException) { }
					catch (ObjectDisposedException) { }
				}
			}
		}

		void Leave(Member me)
		{
			lock (rooms)
			{
				me.Room.Members.Remove(me);
				foreach (Member m in me.Room.Members) Write(m.Out, 'L', me.Id);
				if (me.Room.Members.Count == 0) rooms.Remove(me.Room);
				Console.WriteLine("[Room] " + me.Room.Name + ": " + me.Id + " (" + me.Name + ") left");
			}
		}

		static void Write(BinaryWriter w, char kind, params string[] fields)
		{
			try
			{
				w.Write((byte)kind);
				foreach (string f in fields) w.Write(f);
				w.Flush();
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}
	}
}
