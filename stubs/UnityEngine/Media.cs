// Stand-in for the game engine's devices (not the engine itself): animation states, sound, text,
// renderers, particles, the camera, the screen and the immediate-mode GUI, kept plain: sounds and
// texts print a line, and the GUI records what it draws.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Animation states advance only through Tick, which also starts a queued cross-fade once
	/// nothing plays on that state's layer.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
	public enum AnimationBlendMode { Blend, Additive }

	public class AnimationState
	{
		public WrapMode wrapMode;
		public float speed = 1;
		public float weight;
		public float length = 1;
		public int layer;
		public bool enabled;
		public AnimationBlendMode blendMode;
		internal float time;
		internal bool playing;
		internal readonly List<Transform> mixingTransforms = new List<Transform>();

		public void AddMixingTransform(Transform mix, bool recursive = true) { mixingTransforms.Add(mix); }
	}

	// Keeps track of which states play; a state that does not loop or clamp ends after its length.
	public class Animation : Component
	{
		public WrapMode wrapMode;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string queued;

		/// <summary>
		/// An unknown name creates an empty state here, while Unity's indexer gives null for a
		/// state it does not have.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name ?? "", out AnimationState s)) states[name ?? ""] = s = new AnimationState();
				return s;
			}
		}

		// Playing a state stops the others on its layer.
		public void Play(string name)
		{
			AnimationState s = this[name];
			foreach (AnimationState other in states.Values) if (other.layer == s.layer) other.playing = false;
			s.playing = s.enabled = true;
			s.time = 0;
		}

		/// <summary>
		/// Starts the state at once and ignores fadeLength, unlike Unity, which blends over that
		/// time.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void CrossFadeQueued(string name) { queued = name; }
		public bool IsPlaying(string name) { return this[name].playing; }
		public void Stop(string name) { this[name].playing = false; }

		public void Stop()
		{
			foreach (AnimationState s in states.Values) s.playing = false;
			queued = null;
		}

		internal void Tick(float deltaTime)
		{
			foreach (AnimationState s in states.Values.Where(x => x.playing))
			{
				s.time += deltaTime * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if ((mode == WrapMode.Default || mode == WrapMode.Once) && s.time >= s.length) s.playing = false;
			}
			if (queued != null && !states.Values.Any(x => x.playing && x.layer == this[queued].layer))
			{
				Play(queued);
				queued = null;
			}
		}
	}

	public class AudioClip : Object { }
	public class Texture : Object { }
	public class GUISkin : Object { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public void Play() { Console.WriteLine("sound: " + (clip ? clip.name : "-") + " (" + name + ")"); }
	}

	public class TextMesh : Component
	{
		string shown;
		public string text
		{
			get { return shown; }
			set
			{
				if (value != shown) Console.WriteLine("text: " + name + " \"" + value + "\"");
				shown = value;
			}
		}
	}

	public class Material
	{
		readonly Renderer renderer;
		internal Material(Renderer renderer) { this.renderer = renderer; }
		public Color color { get { return renderer.color; } set { renderer.color = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		internal Color color = Color.white;
		public Material material { get { return new Material(this); } }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 600 here, while Unity reports the real screen size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 600; } }
	}

	public class Camera : Component
	{
		public float fieldOfView = 60;

		public static Camera main { get { return Engine.Live<Camera>().FirstOrDefault(); } }

		// z of the point is its distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			float halfHeight = point.z * (float)Math.Tan(fieldOfView * Math.PI / 360);
			float halfWidth = halfHeight * Screen.width / Screen.height;
			Vector3 local = new Vector3((point.x / Screen.width * 2 - 1) * halfWidth, (point.y / Screen.height * 2 - 1) * halfHeight, point.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class GUIStyle
	{
		public static GUIStyle none = new GUIStyle();
	}

	public class GUILayoutOption { }

	public static class GUI
	{
		public static GUISkin skin;
		// What OnGUI drew this frame: box texts and texture names, [button labels].
		public static readonly List<string> drawn = new List<string>();
		// The button label that the host clicks this frame.
		public static string clicked;

		public static void Box(Rect position, string text) { drawn.Add(text); }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { GUI.drawn.Add(image ? image.name : "-"); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.drawn.Add(text); }

		/// <summary>
		/// Returns true when the label equals GUI.clicked, not on a mouse click as in Unity.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.drawn.Add("[" + text + "]");
			return text == GUI.clicked;
		}
	}
}
