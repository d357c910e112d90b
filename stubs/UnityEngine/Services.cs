// Stand-in for the Unity engine (UnityEngine): time, input, saved preferences, the application, scenes,
// resources, logging, HTTP (WWW) and the plain components that only hold state (audio, sprites, animator).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get { return (float)Host.time; } }
		public static float deltaTime { get { return Host.inFixed ? fixedDeltaTime : Host.deltaTime; } }
		public static float timeSinceLevelLoad { get { return (float)(Host.time - Host.levelStart); } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl,
	}

	/// <summary>Fed by the host: a key or mouse button goes down at the start of the next frame.</summary>
	public static class Input
	{
		static readonly HashSet<int> held = new HashSet<int>(), down = new HashSet<int>();
		static readonly List<KeyValuePair<int, bool>> pending = new List<KeyValuePair<int, bool>>();
		const int Mouse = 100000;

		public static bool GetKey(KeyCode key) { return held.Contains((int)key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains((int)key); }
		public static bool GetMouseButton(int button) { return held.Contains(Mouse + button); }

		public static void SetKey(KeyCode key, bool isDown) { pending.Add(new KeyValuePair<int, bool>((int)key, isDown)); }
		public static void SetMouseButton(int button, bool isDown) { pending.Add(new KeyValuePair<int, bool>(Mouse + button, isDown)); }

		internal static void BeginFrame()
		{
			// One change per key per frame, so a press and its release land on two frames.
			HashSet<int> changed = new HashSet<int>();
			foreach (KeyValuePair<int, bool> p in pending.ToList())
			{
				if (!changed.Add(p.Key)) continue;
				pending.Remove(p);
				if (p.Value && held.Add(p.Key)) down.Add(p.Key);
				if (!p.Value) held.Remove(p.Key);
			}
		}
		internal static void EndFrame() { down.Clear(); }
		internal static void Clear() { held.Clear(); down.Clear(); pending.Clear(); }
	}

	/// <summary>Kept in a file under the persistent data path, so progress survives a restart.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> values;
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string[]> Values
		{
			get
			{
				if (values == null)
					values = System.IO.File.Exists(File)
						? JsonSerializer.Deserialize<Dictionary<string, string[]>>(System.IO.File.ReadAllText(File))
						: new Dictionary<string, string[]>();
				return values;
			}
		}

		static string Get(string key, string type)
		{
			string[] v;
			return Values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
		}
		/// <summary>
		/// Each Set writes the whole file at once, where Unity keeps changes in memory until Save
		/// is called or the application quits.
		/// </summary>
		static void Set(string key, string type, string value)
		{
			Values[key] = new[] { type, value };
			Save();
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, "f");
			return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "i", value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s", value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void Save()
		{
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
		}
		/// <summary>Host side: read the file again (after the data path changed).</summary>
		public static void Reload() { values = null; }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		static string persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity-stand-in", "persistent");
		static string data = Environment.GetEnvironmentVariable("UNITY_DATA_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity-stand-in", "data");

		/// <summary>Set by the host (the start's offline/online commands).</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>Every address OpenURL was given, in order.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Fixed: always Android whatever the machine, where Unity reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(persistent); return persistent; } set { persistent = value; PlayerPrefs.Reload(); } }
		public static string dataPath { get { Directory.CreateDirectory(data); return data; } set { data = value; } }
		public static int loadedLevel { get { return Host.loadedLevel; } }
		public static string loadedLevelName { get { return Host.SceneName(Host.loadedLevel); } }

		public static void LoadLevel(int index) { Host.RequestLoad(index); }
		public static void LoadLevel(string name) { Host.RequestLoad(Host.SceneIndex(name)); }
		/// <summary>
		/// Nothing is opened here; the address is only recorded and printed, whereas Unity hands it
		/// to the system to open.
		/// </summary>
		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
			Console.WriteLine("Open URL: " + url);
		}
	}

	public static class Resources
	{
		/// <summary>A registered asset, else a shipped text file under Resources/ next to the program.</summary>
		public static Object Load(string path)
		{
			Object asset = Host.LoadAsset(path);
			if (asset != null) return asset;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return System.IO.File.Exists(file) ? new TextAsset(System.IO.File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message)
		{
			Host.Errors.Add(message + "");
			Console.Error.WriteLine("Error: " + message);
		}
		public static void LogException(Exception e)
		{
			Host.Errors.Add(e.ToString());
			Console.Error.WriteLine("Exception: " + e);
		}
	}

	public static class Screen
	{
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Without UNITY_DEVICE_ID the id is a hash of the machine name and persistent data
				// path, so moving that path changes it; Unity's id does not depend on the data
				// path.
				return Environment.GetEnvironmentVariable("UNITY_DEVICE_ID")
					?? BitConverter.ToString(System.Security.Cryptography.SHA1.HashData(
						System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + Application.persistentDataPath))).Replace("-", "").ToLowerInvariant();
			}
		}
	}

	public sealed class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
	}

	/// <summary>Immediate-mode buttons: a button is "clicked" when the host clicked its caption.</summary>
	public static class GUI
	{
		static string clicked;
		/// <summary>The captions drawn in the last frame.</summary>
		public static readonly List<string> Captions = new List<string>();
		public static void Click(string caption) { clicked = caption; }
		internal static void BeginFrame() { Captions.Clear(); }
		/// <summary>
		/// position is ignored and nothing is drawn; the result comes only from a matching host
		/// click, which is consumed so one click answers once.
		/// </summary>
		public static bool Button(Rect position, string text)
		{
			Captions.Add(text);
			if (clicked != text) return false;
			clicked = null;
			return true;
		}
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// Empty: no line is drawn, where Unity draws one in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	/// <summary>Real HTTP through HttpClient; a coroutine yielding it resumes once it is done.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		public string text { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			text = "";
			responseHeaders = new Dictionary<string, string>();
			task = Fetch(url, postData, headers);
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (Application.internetReachability == NetworkReachability.NotReachable) throw new HttpRequestException("Cannot resolve destination host");
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
							if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
				{
					Dictionary<string, string> h = new Dictionary<string, string>();
					h["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var header in response.Headers.Concat(response.Content.Headers)) h[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					responseHeaders = h;
				}
			}
			// A request that fails leaves no text and no headers.
			catch (Exception) { }
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>State only: the clip, loop and mute flags and the volume; there is no sound device, so nothing is heard.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1f;
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip oneShot) { }
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		/// <summary>
		/// rect and pivot are ignored; only the texture is kept, whereas Unity uses them to set the
		/// sprite's area and pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}

	public class Renderer : Behaviour { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { buildIndex = Host.loadedLevel, name = Application.loadedLevelName }; }
		public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(sceneBuildIndex); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Text : Graphic
	{
		public string text = "";
	}
}
