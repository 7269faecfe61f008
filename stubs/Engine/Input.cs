// Stand-in for Unity's Input: keys held, pressed and released this frame, the pointer, buttons and axes, fed by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Host presses go into held at once, but reach down and up only at the next BeginFrame; they
	/// are also queued as events for the GUI's next pass.
	/// </summary>
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, BackQuote, KeypadEnter, LeftShift, RightShift, LeftControl,
		UpArrow, DownArrow, LeftArrow, RightArrow,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Mouse0, Mouse1, Mouse2
	}

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
		static Queue<Event> events = new Queue<Event>();
		static Vector3 mouse = new Vector3(Screen.width / 2, Screen.height / 2), lastMouse;
		internal static float scroll, nextScroll;
		static Vector3 mouseDelta;

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); events.Clear();
			mouse = lastMouse = new Vector3(Screen.width / 2, Screen.height / 2); scroll = nextScroll = 0;
		}

		static bool IsMouse(KeyCode k) { return k >= KeyCode.Mouse0; }
		internal static void Press(KeyCode k)
		{
			held.Add(k); nextDown.Add(k);
			events.Enqueue(IsMouse(k) ? new Event { type = EventType.MouseDown, button = k - KeyCode.Mouse0 } : new Event { type = EventType.KeyDown, keyCode = k });
		}
		internal static void Release(KeyCode k)
		{
			if (!held.Remove(k)) return;
			nextUp.Add(k);
			events.Enqueue(IsMouse(k) ? new Event { type = EventType.MouseUp, button = k - KeyCode.Mouse0 } : new Event { type = EventType.KeyUp, keyCode = k });
		}
		internal static void MoveMouse(float x, float y)
		{
			mouse = new Vector3(x, y);
			for (var k = KeyCode.Mouse0; k <= KeyCode.Mouse2; k++)
				if (held.Contains(k)) { events.Enqueue(new Event { type = EventType.MouseDrag, button = k - KeyCode.Mouse0 }); break; }
		}

		internal static void BeginFrame()
		{
			down = nextDown; up = nextUp; nextDown = new HashSet<KeyCode>(); nextUp = new HashSet<KeyCode>();
			scroll = nextScroll; nextScroll = 0;
			mouseDelta = mouse - lastMouse; lastMouse = mouse;
		}
		internal static List<Event> TakeEvents() { var list = events.Append(new Event { type = EventType.Repaint }).ToList(); events.Clear(); return list; }

		internal static KeyCode Parse(string name)
		{
			name = name.Replace(" ", "");
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			if (name.Equals("enter", StringComparison.OrdinalIgnoreCase)) return KeyCode.Return;
			return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		}

		public static Vector3 mousePosition => mouse;
		public static bool anyKeyDown => down.Count > 0;
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Parse(name)); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }

		static KeyCode Button(string name)
		{
			// Only these three names are known here, each fixed to one key, unlike Unity, which
			// reads buttons and their keys from the project's input settings.
			switch (name) { case "Fire1": return KeyCode.Mouse0; case "Fire2": return KeyCode.Mouse1; case "Jump": return KeyCode.Space; }
			throw new ArgumentException("Input Button " + name + " is not setup.");
		}
		public static bool GetButton(string name) { return GetKey(Button(name)); }
		public static bool GetButtonDown(string name) { return GetKeyDown(Button(name)); }
		public static bool GetButtonUp(string name) { return GetKeyUp(Button(name)); }

		static float Pair(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2)
		{
			return (held.Contains(plus) || held.Contains(plus2) ? 1 : 0) - (held.Contains(minus) || held.Contains(minus2) ? 1 : 0);
		}
		/// <summary>
		/// Horizontal and Vertical jump straight to -1, 0 or 1 here, while Unity's GetAxis eases
		/// keyboard axes toward those values over several frames.
		/// </summary>
		public static float GetAxis(string name)
		{
			switch (name)
			{
				case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
				case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
				case "Mouse X": return mouseDelta.x * 0.1f;
				case "Mouse Y": return mouseDelta.y * 0.1f;
				case "Mouse ScrollWheel": return scroll;
			}
			throw new ArgumentException("Input Axis " + name + " is not setup.");
		}
	}
}
