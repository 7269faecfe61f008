// The engine stand-in's own driver, for the start program and the tests; not part of the Unity surface.
// It registers scenes, makes prefabs, steps frames, gives input and reads back what the GUI drew.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Host
	{
		// A fresh world: no objects, no scenes, time 0, no network, no preferences.
		public static void Reset()
		{
			Network.Disconnect();
			World.Reset(); Input.Reset(); Physics.Reset();
			PlayerPrefs.values.Clear();
			GUI.lastFrame = new List<string>();
		}

		public static void Scene(string name, Action build) { World.scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		// Objects made inside build are Awoken together once all of them are made, as a scene's objects are.
		public static void Build(Action build) { World.Build(build); }

		// Objects made inside build are prefabs: outside the scene until instantiated.
		public static void Prefabs(Action build)
		{
			World.makingPrefabs = true;
			try { build(); } finally { World.makingPrefabs = false; }
		}

		public static bool Quit => World.quit;

		public static void Step(int frames = 1) { for (int i = 0; i < frames && !World.quit; i++) World.Step(); }
		public static void Run(float seconds) { Step(Mathf.RoundToInt(seconds * 60)); }
		// Steps until the condition holds, at most the given frames; true when it held.
		public static bool StepUntil(Func<bool> condition, int maxFrames = 600)
		{
			for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
			return condition();
		}

		public static KeyCode Key(string name) { return Input.Parse(name); }
		public static void Down(KeyCode key) { Input.Press(key); }
		public static void Up(KeyCode key) { Input.Release(key); }
		// Presses a key for one frame; the release is seen on the next.
		public static void Press(KeyCode key) { Down(key); Step(); Up(key); }
		public static void Mouse(float x, float y) { Input.MoveMouse(x, y); }
		public static void Scroll(float amount) { Input.nextScroll = amount; }

		// The button, toggle or grid cell with this caption (or texture name) answers clicked in the next frame;
		// "caption#2" is the second one drawn with that caption.
		public static bool Click(string caption)
		{
			int mark = caption.LastIndexOf('#'), n;
			if (mark > 0 && int.TryParse(caption.Substring(mark + 1), out n)) caption = caption.Substring(0, mark); else n = 1;
			GUI.pendingIndex = n - 1;
			GUI.pendingClick = caption;
			Step();
			// A control that answers takes the click; one left pending was drawn by nothing.
			bool answered = GUI.pendingClick == null;
			GUI.pendingClick = null;
			return answered;
		}
		public static void Type(int field, string text) { GUI.pendingText[field] = text; Step(); }

		public static IReadOnlyList<string> Drawn => GUI.lastFrame;
		public static string Screen() { return string.Join("\n", GUI.lastFrame); }

		public static void SendToAll(string message, object value = null) { World.SendToAll(message, value); }

		public static string Show(string name)
		{
			var g = GameObject.Find(name);
			if (!g) return name + ": not found\n";
			var s = new StringBuilder(name + " at " + g.transform.position + "\n");
			foreach (var c in g.components)
			{
				s.Append("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : "") + "\n");
				foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.DeclaringType != typeof(Component)))
				{
					var v = f.GetValue(c);
					s.Append("    " + f.Name + " = " + (v is Array a ? "[" + string.Join(", ", a.Cast<object>()) + "]" : v) + "\n");
				}
			}
			return s.ToString();
		}
	}
}
