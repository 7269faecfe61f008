// Stand-in for the rest of the Unity surface the scripts call: time, screen, application, logging, preferences,
// resources, art assets (blank placeholders with names), rendering state, the camera, audio and animation state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static int frameCount;
		public static float fixedDeltaTime => 1 / 60f;
		public static float deltaTime => 1 / 60f;
		public static float time => frameCount / 60f;
		static readonly long start = System.Diagnostics.Stopwatch.GetTimestamp();
		public static float realtimeSinceStartup => (float)System.Diagnostics.Stopwatch.GetElapsedTime(start).TotalSeconds;
	}

	public static class Screen
	{
		public static int width => 1024;
		public static int height => 768;
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, OSXEditor, WindowsEditor }

	public static class Application
	{
		public static int loadedLevel = -1;
		public static string loadedLevelName;
		public static bool isPlaying => true;
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static void LoadLevel(string name) { World.levelToLoad = name; }
		public static void LoadLevel(int index) { World.levelToLoad = World.scenes[index].Key; }
		public static void Quit() { World.quit = true; }
	}

	public static class Debug
	{
#if DEBUG
		public static bool isDebugBuild => true;
#else
		public static bool isDebugBuild => false;
#endif
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
	}

	public class TextAsset : Object { public string text; }

	public static class Resources
	{
		// Reads the Resources folder beside the program; a text file loads as a TextAsset.
		public static Object Load(string path)
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			var file = Directory.Exists(dir) ? Directory.GetFiles(dir, path + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
		}
	}

	public class Texture : Object { public int width = 64, height = 64; }
	public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
	public class Font : Object { public Material material = new Material(Shader.Find("GUI/Text Shader")); }
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; name = shader?.name; }
		public Material(Material source) { color = source.color; shader = source.shader; name = source.name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material(Shader.Find("Diffuse"));
		bool instanced;
		// Reading material gives this renderer its own copy, as in Unity.
		public Material material
		{
			get { if (!instanced) { sharedMaterial = new Material(sharedMaterial); instanced = true; } return sharedMaterial; }
			set { sharedMaterial = value; instanced = true; }
		}
		public Material[] materials => new[] { material };
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object { public Vector3[] vertices = new Vector3[0]; }
	public class MeshFilter : Component
	{
		public Mesh sharedMesh = new Mesh();
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
		internal override Object Copy() { var c = (MeshFilter)base.Copy(); c.sharedMesh = new Mesh { name = sharedMesh.name, vertices = (Vector3[])sharedMesh.vertices.Clone() }; return c; }
	}

	public class TextMesh : Component { public string text = ""; public Font font; }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main => World.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
		public float pixelWidth => Screen.width;
		public float pixelHeight => Screen.height;
		float Focal => (Screen.height / 2f) / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(Screen.width / 2f + l.x / l.z * Focal, Screen.height / 2f + l.y / l.z * Focal, l.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			var d = new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, Focal);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class AudioClip : Object { public float length = 1; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake;
		public float volume = 1;
		public List<AudioClip> oneShots = new List<AudioClip>();
		AudioClip playing;
		float startedAt;
		public bool isPlaying => playing && playing == clip && (loop || Time.time < startedAt + clip.length);
		public void Play() { playing = clip; startedAt = Time.time; }
		public void Stop() { playing = null; }
		public void PlayOneShot(AudioClip oneShot) { oneShots.Add(oneShot); }
		internal override Object Copy() { var c = (AudioSource)base.Copy(); c.oneShots = new List<AudioClip>(); return c; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object { public float length = 1; }

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public int layer;
		public WrapMode wrapMode;
		public float speed = 1, normalizedSpeed = 1, weight;
		public bool enabled;
		public List<Transform> mixingTransforms = new List<Transform>();
		public void AddMixingTransform(Transform mix) { mixingTransforms.Add(mix); }
	}

	// Keeps named states and knows which ones play.
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public WrapMode wrapMode;
		public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : null;
		public bool isPlaying => states.Values.Any(s => s.enabled);
		public bool IsPlaying(string name) { return this[name]?.enabled == true; }
		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { name = newName, clip = clip, wrapMode = wrapMode }; }
		public void SyncLayer(int layer) { }
		public void Stop() { foreach (var s in states.Values) { s.enabled = false; s.weight = 0; } }
		public bool Play(string name)
		{
			var state = this[name];
			if (state == null) return false;
			foreach (var s in states.Values.Where(s => s.layer == state.layer)) { s.enabled = false; s.weight = 0; }
			state.enabled = true; state.weight = 1;
			return true;
		}
		public void CrossFade(string name, float fadeLength = 0.3f) { Play(name); }
		public void Blend(string name, float targetWeight = 1, float fadeLength = 0.3f)
		{
			var state = this[name];
			if (state == null) return;
			state.weight = targetWeight; state.enabled = targetWeight > 0;
		}
		internal override Object Copy()
		{
			var c = (Animation)base.Copy();
			c.states = states.ToDictionary(p => p.Key, p => new AnimationState { name = p.Value.name, clip = p.Value.clip, layer = p.Value.layer, wrapMode = p.Value.wrapMode });
			return c;
		}
	}
}
