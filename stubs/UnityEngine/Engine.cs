// Stand-in for the game engine's host loop (not the engine itself): the scene's objects, the frame
// loop, messages and coroutines, time, input, level loading, saved preferences and the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static string pendingLevel;
		public static int frameCount;
		public static bool quit;
		// The host's part: builds the named scene in code.
		public static Action<string> buildScene;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float time;
		}

		// Ends the current scene (its objects are destroyed) and has the host build the named one.
		public static void Load(string level)
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed) go.OnDestroy();
			routines.Clear();
			Physics.touching.Clear();
			buildScene(level);
		}

		// One frame: Start, FixedUpdate, physics and its messages, Update, coroutines, animation
		// time, LateUpdate and OnGUI; a level asked for during the frame loads at its end.
		public static void Step()
		{
			frameCount++;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
				if (!b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
			Each("FixedUpdate");
			Physics.Step();
			Each("Update");
			foreach (Routine r in routines.ToArray())
			{
				if (!r.owner) routines.Remove(r);
				else if (frameCount >= r.frame && Time.time >= r.time && !Advance(r)) routines.Remove(r);
			}
			foreach (Animation a in Live<Animation>()) a.Tick(Time.deltaTime);
			Each("LateUpdate");
			GUI.drawn.Clear();
			Each("OnGUI");
			foreach (Object o in doomed.ToArray()) if (o) o.OnDestroy();
			doomed.Clear();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				Load(level);
			}
		}

		internal static List<T> Live<T>() where T : Component
		{
			var list = new List<T>();
			foreach (GameObject go in objects)
				if (go.IsLive) list.AddRange(go.components.OfType<T>());
			return list;
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
				if (b.started && !b.destroyed) Call(b, message);
		}

		// Calls the named method on every behaviour of the object that has it.
		internal static void Send(GameObject go, string message, params object[] args)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
				if (!b.destroyed) Call(b, message, args);
		}

		// A method that returns IEnumerator is started as a coroutine.
		static void Call(MonoBehaviour b, string message, params object[] args)
		{
			string key = b.GetType().FullName + "." + message + "/" + args.Length;
			if (!methods.TryGetValue(key, out MethodInfo m))
				methods[key] = m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
			if (m == null) return;
			object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			if (result is IEnumerator e) b.StartCoroutine(e);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body };
			if (Advance(r)) routines.Add(r);
		}

		// Runs to the next yield: null waits a frame, WaitForSeconds waits game time.
		static bool Advance(Routine r)
		{
			if (!r.body.MoveNext()) return false;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.frame = frameCount + 1;
			r.time = wait != null ? Time.time + wait.seconds : 0;
			return true;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get { return 0.02f; } }
	}

	public enum KeyCode { Space, Escape, Q, E, A, D, W, S, UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift, RightShift, LeftControl, RightControl, Mouse0 }

	// Set by the host each frame.
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
		public static Vector3 mousePosition;

		public static void SetFrame(IEnumerable<KeyCode> keys, Vector3 mouse)
		{
			last = held;
			held = new HashSet<KeyCode>(keys);
			mousePosition = mouse;
		}

		public static KeyCode Code(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Code(name)); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !last.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Code(name)); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		public static float GetAxisRaw(string axis)
		{
			bool horizontal = axis == "Horizontal";
			float plus = GetKey(horizontal ? KeyCode.D : KeyCode.W) || GetKey(horizontal ? KeyCode.RightArrow : KeyCode.UpArrow) ? 1 : 0;
			float minus = GetKey(horizontal ? KeyCode.A : KeyCode.S) || GetKey(horizontal ? KeyCode.LeftArrow : KeyCode.DownArrow) ? 1 : 0;
			return plus - minus;
		}
	}

	public static class Application
	{
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void Quit() { Engine.quit = true; }
	}

	// Kept in a small text file, one key=value a line, so saved values outlast the run.
	public static class PlayerPrefs
	{
		public static string path = "playerprefs.txt";

		static Dictionary<string, int> Read()
		{
			var values = new Dictionary<string, int>();
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
				{
					int at = line.LastIndexOf('=');
					if (at > 0) values[line.Substring(0, at)] = int.Parse(line.Substring(at + 1));
				}
			return values;
		}

		public static int GetInt(string key)
		{
			Read().TryGetValue(key ?? "", out int value);
			return value;
		}

		public static void SetInt(string key, int value)
		{
			var values = Read();
			values[key ?? ""] = value;
			File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("log: " + message); }
	}
}
