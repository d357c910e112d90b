// Stand-in for the Unity engine (UnityEngine): the engine's own side. It keeps the scene's objects, sends the
// messages in Unity's order, runs frames, Invoke, coroutines and scene loads, and is the small host API that the
// start (example/) and the tests use to register scenes and assets and to advance frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Game time of one frame, in unscaled seconds.</summary>
		public static float FrameTime = 0.02f;
		/// <summary>When set, frames keep pace with the wall clock (the interactive start).</summary>
		public static bool RealTime;
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		static double clockStart;
		/// <summary>Every exception and error a script logged, for tests to check.</summary>
		public static readonly List<string> Errors = new List<string>();

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Func<GameObject>> factories = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		class Timed { public MonoBehaviour owner; public string method; public Action action; public Object target; public double due; }
		static readonly List<Timed> invokes = new List<Timed>();
		static readonly List<Timed> posted = new List<Timed>();
		static readonly List<Timed> destroys = new List<Timed>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();

		static int suspended, assetMode, loadRequest = -1;
		static bool inEndOfFrame, sceneLoaded;
		internal static int frame, loadedLevel;
		internal static bool inFixed;
		/// <summary>Changes whenever objects come, go, or turn on or off.</summary>
		internal static int version;
		internal static double time, unscaledTime, levelStart, fixedAccumulator;
		internal static float deltaTime;

		// ---------------------------------------------------------------- host API

		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }

		/// <summary>Builds a prefab kept out of the scene: it gets no messages until it is instantiated.</summary>
		public static GameObject RegisterAsset(string path, Func<GameObject> build)
		{
			assetMode++;
			try { GameObject go = build(); assets[path] = go; return go; }
			finally { assetMode--; }
		}

		/// <summary>Registers a copy of a scene object as an asset (what saving a prefab does).</summary>
		public static GameObject RegisterAssetCopy(string path, GameObject original)
		{
			return RegisterAsset(path, () => { GameObject c = (GameObject)Object.Instantiate(original); c.name = original.name; return c; });
		}

		/// <summary>A prefab built the first time Resources.Load asks for it.</summary>
		public static void RegisterAssetLater(string path, Func<GameObject> build) { factories[path] = build; }

		internal static Object LoadAsset(string path)
		{
			Object asset;
			Func<GameObject> build;
			if (!assets.ContainsKey(path) && factories.TryGetValue(path, out build)) RegisterAsset(path, build);
			return assets.TryGetValue(path, out asset) && asset ? asset : null;
		}

		/// <summary>Forgets every object, scene, asset, timer and input; tests start each run from here.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.Where(o => o.transform.parent is null).ToList()) DestroyTree(go);
			objects.Clear(); kept.Clear(); scenes.Clear(); assets.Clear(); factories.Clear();
			invokes.Clear(); destroys.Clear(); coroutines.Clear();
			lock (posted) posted.Clear();
			Errors.Clear();
			loadRequest = -1; sceneLoaded = false; frame = 0; time = unscaledTime = levelStart = fixedAccumulator = 0;
			Time.timeScale = 1;
			Input.Clear();
			Physics2D.Clear();
		}

		public static void LoadScene(int index)
		{
			foreach (GameObject go in objects.Where(o => o.transform.parent is null && !kept.Contains(o)).ToList()) DestroyTree(go);
			invokes.RemoveAll(i => i.owner.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed);
			HashSet<GameObject> before = new HashSet<GameObject>(objects);
			loadedLevel = index;
			levelStart = time;
			suspended++;
			try { scenes[index].Value(); }
			finally { suspended--; }
			foreach (GameObject go in objects.Where(o => !before.Contains(o) && o.transform.parent is null).ToList())
				if (go.activeInHierarchy) Activate(go);
			// As in Unity, the first scene of a run gets no OnLevelWasLoaded.
			if (sceneLoaded) foreach (MonoBehaviour mb in Live()) Call(mb, "OnLevelWasLoaded", index, true);
			sceneLoaded = true;
		}

		internal static void Suspend(bool on) { suspended += on ? 1 : -1; }
		internal static void RequestLoad(int index) { loadRequest = index; }
		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }
		internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : ""; }

		/// <summary>Runs an action on the frame loop after that much unscaled frame time. Safe from any thread.</summary>
		public static void Post(Action action, float afterSeconds = 0f)
		{
			lock (posted) posted.Add(new Timed { action = action, due = unscaledTime + afterSeconds });
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames; i++) Frame();
		}

		/// <summary>The app going to the background (true) or coming back (false).</summary>
		public static void SetPaused(bool paused)
		{
			foreach (MonoBehaviour mb in Live()) Call(mb, "OnApplicationPause", paused, true);
		}

		public static IEnumerable<GameObject> SceneObjects() { return objects; }

		public static void Frame()
		{
			frame++;
			unscaledTime += FrameTime;
			// Here deltaTime is FrameTime times timeScale with no cap. Unity instead limits a
			// frame's deltaTime to Time.maximumDeltaTime. So a large FrameTime runs as many
			// FixedUpdate steps in one frame as fit in the whole of it.
			deltaTime = FrameTime * Time.timeScale;
			time += deltaTime;
			Input.BeginFrame();
			RunPosted();
			RunStarts();
			fixedAccumulator += deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				inFixed = true;
				CallAll("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				inFixed = false;
				RunStarts();
			}
			CallAll("Update");
			RunInvokes();
			RunCoroutines(false);
			CallAll("LateUpdate");
			GUI.BeginFrame();
			CallAll("OnGUI");
			inEndOfFrame = true;
			RunCoroutines(true);
			inEndOfFrame = false;
			RunDestroys();
			Input.EndFrame();
			if (loadRequest >= 0)
			{
				int index = loadRequest;
				loadRequest = -1;
				LoadScene(index);
			}
			if (RealTime)
			{
				double ahead = unscaledTime - clockStart - clock.Elapsed.TotalSeconds;
				if (ahead > 0) System.Threading.Thread.Sleep((int)(ahead * 1000));
				else if (ahead < -1) clockStart += ahead;
			}
		}

		// ---------------------------------------------------------------- objects and messages

		internal static void Register(GameObject go)
		{
			version++;
			if (assetMode > 0) go.isAsset = true;
			else objects.Add(go);
		}

		internal static void Keep(GameObject root) { if (!root.isAsset) kept.Add(root); }

		static bool Quiet(GameObject go) { return go.isAsset || suspended > 0; }

		internal static void ComponentAdded(Component c)
		{
			version++;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb is null || Quiet(c.gameObject) || !c.gameObject.activeInHierarchy) return;
			Wake(mb);
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			version++;
			if (Quiet(go)) return;
			bool now = go.activeInHierarchy;
			if (!wasActive && now) Activate(go);
			else if (wasActive && !now) Deactivate(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			version++;
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb is null || Quiet(b.gameObject) || !b.gameObject.activeInHierarchy) return;
			if (mb.enabledFlag) Wake(mb);
			else Disable(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.enableSent = true;
				Call(mb, "OnEnable");
			}
		}

		// OnDisable, once for each OnEnable.
		static void Disable(MonoBehaviour mb)
		{
			if (!mb.enableSent) return;
			mb.enableSent = false;
			Call(mb, "OnDisable");
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb);
					Disable(mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		static int liveVersion = -1;
		static List<MonoBehaviour> live = new List<MonoBehaviour>();

		/// <summary>The scripts on active objects that got OnEnable, as of the last change to the scene.</summary>
		static List<MonoBehaviour> Live()
		{
			if (liveVersion == version) return live;
			List<MonoBehaviour> now = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && mb.enableSent && !mb.destroyed) now.Add(mb);
			live = now;
			liveVersion = version;
			return live;
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Live())
				if (!mb.started && mb.enableSent && !mb.destroyed)
				{
					mb.started = true;
					Call(mb, "Start");
				}
		}

		static void CallAll(string method)
		{
			// Scripts enabled during this pass get their call next frame.
			foreach (MonoBehaviour mb in Live())
				if (mb.started && mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, method);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
			methods[(type, name)] = m;
			return m;
		}

		static bool Call(MonoBehaviour mb, string method, object arg = null, bool hasArg = false)
		{
			MethodInfo m = FindMethod(mb.GetType(), method);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { hasArg ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static void Send(GameObject go, string method, object arg, bool hasArg, SendMessageOptions options)
		{
			if (go is null || go.destroyed) return;
			bool found = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) found |= Call(mb, method, arg, hasArg);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + go.name + "!");
		}

		/// <summary>Collision and trigger messages: sent to every script of the object, enabled or not.</summary>
		internal static void SendPhysics(GameObject go, string method, object arg)
		{
			if (go is null || go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) Call(mb, method, arg, true);
		}

		// ---------------------------------------------------------------- destroy

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj is null || obj.destroyed) return;
			destroys.Add(new Timed { target = obj, due = time + t });
		}

		static void RunDestroys()
		{
			foreach (Timed d in destroys.Where(d => d.due <= time + 1e-9).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.target);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			version++;
			// Destroying a Transform here destroys its GameObject together with every child. Unity
			// instead refuses to destroy a Transform component and logs an error.
			if (obj is GameObject go) DestroyTree(go);
			else if (obj is Transform tr) DestroyTree(tr.gameObject);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) Unload(mb);
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void Unload(MonoBehaviour mb)
		{
			StopCoroutines(mb);
			invokes.RemoveAll(i => i.owner == mb);
			Disable(mb);
			if (mb.awoken) Call(mb, "OnDestroy");
		}

		static void DestroyTree(GameObject root)
		{
			List<GameObject> tree = root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
			foreach (GameObject go in tree)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed) Unload(mb);
			if (!(root.transform.parent is null)) root.transform.parent.children.Remove(root.transform);
			foreach (GameObject go in tree)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
				objects.Remove(go);
				kept.Remove(go);
			}
		}

		// ---------------------------------------------------------------- timers, posted actions, coroutines

		internal static void AddInvoke(MonoBehaviour owner, string method, float t)
		{
			invokes.Add(new Timed { owner = owner, method = method, due = time + t });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(i => i.owner == owner && i.method == method);
		}

		static void RunInvokes()
		{
			foreach (Timed i in invokes.Where(i => i.due <= time + 1e-9).OrderBy(i => i.due).ToList())
			{
				if (!invokes.Remove(i) || i.owner.destroyed) continue;
				if (!Call(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		static void RunPosted()
		{
			List<Timed> due;
			lock (posted)
			{
				due = posted.Where(p => p.due <= unscaledTime + 1e-9).ToList();
				posted.RemoveAll(due.Contains);
			}
			foreach (Timed p in due)
			{
				try { p.action(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner };
			c.routines.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToList())
			{
				c.done = true;
				coroutines.Remove(c);
			}
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.routines.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					c.routines.Clear();
				}
				if (!more)
				{
					if (c.routines.Count > 0) c.routines.Pop();
					if (c.routines.Count == 0)
					{
						c.done = true;
						coroutines.Remove(c);
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.routines.Push(nested);
					continue;
				}
				c.waitingOn = y;
				c.resumeFrame = frame + 1;
				if (y is WaitForSeconds w) c.resumeTime = time + w.seconds;
				if (y is WaitForEndOfFrame && !inEndOfFrame) c.resumeFrame = frame;
				return;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) continue;
				object y = c.waitingOn;
				if ((y is WaitForEndOfFrame) != endOfFrame) continue;
				bool ready;
				if (y is WaitForSeconds) ready = time >= c.resumeTime - 1e-9;
				else if (y is WWW www) ready = www.isDone;
				else if (y is Coroutine other) ready = other.done;
				else ready = frame >= c.resumeFrame;
				if (ready) Step(c);
			}
		}
	}

	/// <summary>Instantiate: a deep copy of the hierarchy with the references inside it pointed at the copies.</summary>
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Skip = new object();

		internal static Object Instantiate(Object original, Action<Transform> place)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// An Object that is neither a GameObject nor a Component comes back as the same
			// instance, not a copy. Unity instead gives a new copy of such an object, for example
			// of a ScriptableObject.
			if (src is null) return original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			Host.Suspend(true);
			try
			{
				copy = Structure(src, null, map);
				copy.name = src.name + "(Clone)";
				copy.transform.localPosition = src.transform.position;
				copy.transform.localRotation = src.transform.rotation;
				if (place != null) place(copy.transform);
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
			}
			finally { Host.Suspend(false); }
			if (!copy.isAsset && copy.activeInHierarchy) Host.Activate(copy);
			return original is Component ? map[original] : copy;
		}

		static GameObject Structure(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.activeSelfFlag = src.activeSelfFlag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			if (!(parent is null))
			{
				go.transform.parentTransform = parent;
				parent.children.Add(go.transform);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children) Structure(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool standIn = t.Assembly == typeof(Host).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!standIn && !(f.IsPublic && !f.IsNotSerialized) && !f.IsDefined(typeof(SerializeField), false)) continue;
					object v = Copy(f.GetValue(src), map, standIn, depth);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
			if (src is Behaviour b) ((Behaviour)dst).enabledFlag = b.enabledFlag;
		}

		static object Copy(object v, Dictionary<Object, Object> map, bool standIn, int depth)
		{
			// A null field of a [Serializable] class type stays null in the copy. Unity's
			// serializer instead fills such a field with a new instance when it instantiates.
			if (v == null) return null;
			if (v is Object o)
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = Copy(a.GetValue(i), map, standIn, depth);
					if (e != Skip) n.SetValue(e, i);
				}
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object x = Copy(e, map, standIn, depth);
					n.Add(x == Skip ? null : x);
				}
				return n;
			}
			// Nested [Serializable] objects are copied at most eight levels deep. Below that, a
			// game type's field keeps what its constructor set and a list element becomes null.
			// Unity's serializer goes ten levels deep.
			if (depth < 8 && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return standIn ? v : Skip;
		}
	}
}
