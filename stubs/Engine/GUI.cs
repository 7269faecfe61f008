// Stand-in for Unity's immediate-mode GUI: GUI and GUILayout record what each frame draws, in order, and answer the
// host's clicks and typing; styles, skins and layout keep plain state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Controls record a line of text in the frame's drawn list and ignore their rectangles, styles
	/// and options, and a button, toggle or grid cell reports a click only when the host has queued
	/// one for its caption, unlike Unity, which lays controls out and tests the mouse.
	/// </summary>
	public enum EventType { MouseDown, MouseUp, MouseDrag, KeyDown, KeyUp, Repaint, Layout, Used }

	public class Event
	{
		public static Event current { get; internal set; }
		public EventType type;
		public KeyCode keyCode;
		public int button;
		public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag;
		public void Use() { type = EventType.Used; }
	}

	public class GUIStyleState { public Color textColor; public Texture2D background; }

	public class GUIStyle
	{
		public string name = "";
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset margin = new RectOffset(), padding = new RectOffset();
		public GUIStyle() { }
		/// <summary>
		/// Only the name and font are copied here, while Unity's copy constructor copies every
		/// setting of the other style.
		/// </summary>
		public GUIStyle(GUIStyle other) { name = other.name; font = other.font; }
		public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }
	}

	// A blank placeholder skin: every style it is asked for is a blank style of that name.
	public class GUISkin : Object
	{
		Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		/// <summary>
		/// An unknown name gives a new blank style of that name here, unlike Unity, whose FindStyle
		/// gives null.
		/// </summary>
		public GUIStyle FindStyle(string styleName)
		{
			if (!styles.TryGetValue(styleName, out var s)) styles[styleName] = s = new GUIStyle { name = styleName };
			return s;
		}
		public GUIStyle GetStyle(string styleName) { return FindStyle(styleName); }
		public GUIStyle box => FindStyle("box");
	}

	public sealed class GUILayoutOption { }

	public class GUI
	{
		public delegate void WindowFunction(int id);
		static GUISkin defaultSkin = new GUISkin { name = "default" };
		static GUISkin currentSkin;
		public static GUISkin skin { get { return currentSkin ?? defaultSkin; } set { currentSkin = value; } }
		public static Color color = Color.white;
		public static int depth;
		internal static List<string> drawn = new List<string>(), lastFrame = new List<string>();
		internal static string pendingClick;
		internal static int pendingIndex, seen;
		internal static Dictionary<int, string> pendingText = new Dictionary<int, string>();
		static int fieldCount;

		// One pass for each input event of the frame, then a repaint pass, as Unity calls OnGUI; the last pass is what the frame drew.
		internal static void Frame(MonoBehaviour[] behaviours)
		{
			// Unity also sends a Layout event before each of these, but none is sent here.
			foreach (var e in Input.TakeEvents())
			{
				drawn = new List<string>();
				fieldCount = seen = 0;
				foreach (var g in World.Live())
					foreach (var c in g.components)
					{
						if (c is GUITexture gt && gt.enabled) drawn.Add("guitexture " + Name(gt.texture) + " " + gt.pixelInset);
						if (c is GUIText tx && tx.enabled) drawn.Add("guitext " + tx.text);
					}
				Event.current = e;
				foreach (var b in behaviours)
				{
					if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
					color = Color.white; currentSkin = null; depth = 0;
					World.Call(b, "OnGUI");
				}
			}
			Event.current = null;
			lastFrame = drawn;
			pendingText.Clear();
		}

		internal static string Name(Object o) { return o ? o.name : "(none)"; }
		internal static bool Clicked(string caption)
		{
			if (pendingClick == null || pendingClick != caption.Trim() || seen++ != pendingIndex) return false;
			pendingClick = null;
			return true;
		}
		internal static string Field(string text, int maxLength)
		{
			int n = fieldCount++;
			if (pendingText.TryGetValue(n, out var typed)) text = maxLength > 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
			drawn.Add("field " + n + ": " + text);
			return text;
		}
		internal static bool Button(string caption) { drawn.Add("button " + caption.Trim()); return Clicked(caption); }

		public static void Label(Rect position, string text) { drawn.Add("label " + text); }
		public static bool Button(Rect position, string text) { return Button(text); }
		public static string TextField(Rect position, string text, int maxLength) { return Field(text, maxLength); }
		public static void DrawTexture(Rect position, Texture image) { drawn.Add("texture " + Name(image) + " " + position); }
		/// <summary>
		/// Both do nothing here, so keyboard focus never moves, unlike Unity.
		/// </summary>
		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) { }
	}

	public class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.drawn.Add("label " + text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.drawn.Add("label " + text); }
		public static void Label(Texture image, params GUILayoutOption[] options) { GUI.drawn.Add("image " + GUI.Name(image)); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(text); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(GUI.Name(image)); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text, -1); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Field(text, maxLength); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			GUI.drawn.Add("toggle " + text.Trim() + (value ? " [x]" : " [ ]"));
			return GUI.Clicked(text) ? !value : value;
		}
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.drawn.Add("grid " + string.Join(" | ", texts.Select((t, i) => i == selected ? "[" + t + "]" : t)));
			for (int i = 0; i < texts.Length; i++) if (GUI.Clicked(texts[i])) return i;
			return selected;
		}
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			GUI.drawn.Add("window " + text);
			func(id);
			GUI.drawn.Add("end window");
			return screenRect;
		}
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public Vector2 pixelOffset;
		public Material material;
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public class GUILayer : Behaviour
	{
		/// <summary>
		/// Returns a bool here, while Unity's HitTest returns the GUI element that was hit, or
		/// null.
		/// </summary>
		public bool HitTest(Vector3 screenPosition)
		{
			return World.Live().SelectMany(g => g.components).OfType<GUITexture>().Any(t => t.enabled && t.pixelInset.Contains(screenPosition));
		}
	}
}
