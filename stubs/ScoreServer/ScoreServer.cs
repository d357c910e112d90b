// Stand-in for the game's score server (the one at GameConstants.serverAddress): GET getTopScores/{level}
// answers the best three times of that level as {"result":[{"userName":..,"timeElapsed":..}]}; POST
// registerScore keeps the name, level and time from the JSON that LeaderBoard.PostData sends.
// In memory, on a port of 127.0.0.1. Run: dotnet run --project stubs/ScoreServer -- PORT
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace ScoreServer
{
	public class Server : IDisposable
	{
		class Score
		{
			public string UserName;
			public string Level;
			public double TimeElapsed;
		}

		readonly HttpListener listener = new HttpListener();
		readonly List<Score> scores = new List<Score>();

		public Server(int port)
		{
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(Serve);
		}

		public static int Main(string[] args)
		{
			int port;
			if (args.Length != 1 || !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: ScoreServer PORT");
				return 2;
			}
			using (new Server(port))
			{
				Console.WriteLine("Score server on http://127.0.0.1:" + port + "/ (Ctrl+C ends it)");
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception e) { Console.Error.WriteLine("[ScoreServer] " + e.Message); }
			}
		}

		void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
			int status = 200;
			string body;
			if (request.HttpMethod == "GET" && path.Length == 2 && path[0] == "getTopScores")
				body = TopScores(path[1]);
			else if (request.HttpMethod == "POST" && path.Length == 1 && path[0] == "registerScore")
			{
				string json = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
				body = Register(json);
				if (body == null)
				{
					status = 400;
					body = "{\"error\":\"userName, level and timeElapsed are needed\"}";
				}
			}
			else
			{
				status = 404;
				body = "{\"error\":\"not found\"}";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = bytes.Length;
			// Each answer ends its connection, so a stopped server is seen at once by the next request.
			context.Response.KeepAlive = false;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		string TopScores(string level)
		{
			List<Score> best;
			lock (scores)
				best = scores.Where(s => s.Level == level).OrderBy(s => s.TimeElapsed).Take(3).ToList();
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream))
			{
				w.WriteStartObject();
				w.WriteStartArray("result");
				foreach (Score s in best)
				{
					w.WriteStartObject();
					w.WriteString("userName", s.UserName);
					w.WriteNumber("timeElapsed", s.TimeElapsed);
					w.WriteEndObject();
				}
				w.WriteEndArray();
				w.WriteEndObject();
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		// Null when the JSON lacks a field the board needs.
		string Register(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					JsonElement root = doc.RootElement;
					Score score = new Score {
						UserName = root.GetProperty("userName").GetString(),
						Level = root.GetProperty("level").GetString(),
						TimeElapsed = root.GetProperty("timeElapsed").GetDouble()
					};
					lock (scores)
						scores.Add(score);
					Console.WriteLine("[ScoreServer] level " + score.Level + ": " + score.UserName + " "
						+ score.TimeElapsed.ToString(CultureInfo.InvariantCulture) + " s");
					return "{\"result\":\"ok\"}";
				}
			}
			catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
			{
				return null;
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
