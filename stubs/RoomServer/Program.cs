// Stand-in for the online room service behind Google Play Games' real-time rooms and nearby connections:
// the relay as a console program. Address from the first argument, else the setting ROOM_SERVER, else
// 127.0.0.1:7780 (this machine).
using System;
using System.Net;
using System.Threading;

namespace RoomServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string address = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ROOM_SERVER") ?? "127.0.0.1:7780";
			Relay relay = new Relay(IPEndPoint.Parse(address));
			Console.WriteLine("Room relay listening on " + relay.Start());
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
