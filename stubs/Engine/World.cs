// Stand-in for the Unity engine's player loop: the scene's objects, messages, coroutines, invokes, destroys and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static HashSet<GameObject> kept = new HashSet<GameObject>();
		internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static string levelToLoad;
		internal static bool makingPrefabs, loading, quit;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Reset()
		{
			foreach (var g in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(g);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); kept.Clear();
			scenes.Clear(); levelToLoad = null; makingPrefabs = loading = quit = false;
			Time.frameCount = 0; Application.loadedLevel = -1; Application.loadedLevelName = null;
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed && g.activeInHierarchy).ToArray(); }
		static IEnumerable<MonoBehaviour> Behaviours() { return Live().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().ToArray(); }

		internal static Object[] FindObjectsOfType(Type type)
		{
			var found = type == typeof(GameObject) ? Live().Cast<object>() : Live().SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));
			var list = found.ToArray();
			var result = Array.CreateInstance(type, list.Length);
			Array.Copy(list, result, list.Length);
			return (Object[])result;
		}

		// Awake runs for a tree once it is in the scene and active; during a scene build it waits until the whole scene is made.
		internal static void AwakeTree(GameObject root)
		{
			if (root.prefab || loading) return;
			foreach (var t in root.transform.Tree().ToArray())
			{
				var g = t.gameObject;
				if (!g.activeInHierarchy) continue;
				g.awoken = true;
				foreach (var c in g.components.ToArray()) Awake(c);
			}
		}
		internal static void Awake(Component c)
		{
			var b = c as Behaviour;
			if (b == null || b.awoken) return;
			b.awoken = true;
			Call(b, "Awake");
			if (b.enabled && !b.destroyed) Call(b, "OnEnable");
		}

		internal static void Build(Action build)
		{
			bool wasLoading = loading;
			loading = true;
			int first = objects.Count;
			try { build(); }
			finally { loading = wasLoading; }
			if (!loading)
			{
				foreach (var g in objects.Skip(first).Where(g => g.transform.parent == null).ToArray()) AwakeTree(g);
			}
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}

		// Calls the named method with the one value, or with none when it takes none; an IEnumerator it returns runs as a coroutine.
		internal static bool Call(Component c, string name, object value = null, bool hasValue = false)
		{
			var m = Find(c.GetType(), name);
			if (m == null) return false;
			var ps = m.GetParameters();
			object[] args = new object[ps.Length];
			if (ps.Length == 1)
			{
				var pt = ps[0].ParameterType;
				args[0] = value == null ? (pt.IsValueType ? Activator.CreateInstance(pt) : null)
					: pt.IsInstanceOfType(value) ? value : pt.IsEnum ? Enum.ToObject(pt, value) : Convert.ChangeType(value, pt);
			}
			object result;
			// Rethrows the script's own exception, so it escapes Step and ends the loop, whereas
			// Unity logs it and carries on.
			try { result = m.Invoke(c, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
			return true;
		}

		internal static void Send(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var g in targets.ToArray())
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && Call(c, name, value, true)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void SendToAll(string name, object value = null)
		{
			Send(Live(), name, value, SendMessageOptions.DontRequireReceiver);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			if (co.owner == null || !co.owner.gameObject.activeInHierarchy || !co.routine.MoveNext()) { co.done = true; return; }
			co.waitingOn = co.routine.Current;
			// Only WaitForSeconds and an unfinished Coroutine hold a routine back. Any other
			// yielded value, such as WaitForEndOfFrame or WaitForFixedUpdate, resumes it in the
			// next frame's pass after Update, not at the point Unity would.
			co.resumeAt = co.waitingOn is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		static void RunCoroutines()
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.waitingOn is WaitForSeconds && Time.time < co.resumeAt) continue;
				if (co.waitingOn is Coroutine inner && !inner.done) continue;
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done || c.owner == null);
			foreach (var i in invokes.ToArray())
			{
				if (i.owner == null) { invokes.Remove(i); continue; }
				if (Time.time < i.at || !i.owner.gameObject.activeInHierarchy) continue;
				if (i.rate < 0) invokes.Remove(i); else i.at += i.rate;
				Call(i.owner, i.method);
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject g)
			{
				foreach (var t in g.transform.Tree().ToArray())
				{
					foreach (var c in t.gameObject.components.ToArray()) DestroyNow(c);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b && b.awoken && b.enabled) Call(b, "OnDisable");
				if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				coroutines.RemoveAll(co => co.owner == c);
				invokes.RemoveAll(i => i.owner == c);
			}
			else obj.destroyed = true;
		}

		internal static void Keep(Object obj)
		{
			var g = obj as GameObject ?? (obj as Component)?.gameObject;
			if (g != null) kept.Add(g.transform.root.gameObject);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) return original.Copy();
			var map = new Dictionary<Object, Object>();
			var copy = Clone(go.transform, null, map);
			copy.gameObject.name = go.name + "(Clone)";
			foreach (var c in map.Values.OfType<Component>().ToArray()) Remap(c, map);
			if (position.HasValue) copy.position = position.Value;
			if (rotation.HasValue) copy.rotation = rotation.Value;
			AwakeTree(copy.gameObject);
			return map[original];
		}

		static Transform Clone(Transform t, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(t.gameObject.name, makingPrefabs) { tag = t.gameObject.tag, layer = t.gameObject.layer, active = t.gameObject.active };
			map[t.gameObject] = g;
			foreach (var c in t.gameObject.components)
			{
				var cc = (Component)c.Copy();
				cc.gameObject = g;
				if (cc is Behaviour b) { b.awoken = b.started = false; }
				if (cc is Transform ct) { ct.children = new List<Transform>(); g.transform = ct; }
				g.components.Add(cc);
				map[c] = cc;
			}
			g.transform.Attach(parent);
			foreach (var child in t.children) Clone(child, g.transform, map);
			return g.transform;
		}

		// References inside the copy point into the copy, as Unity's Instantiate does.
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name == "gameObject" || f.Name == "parentTransform" || f.Name == "children") continue;
					var v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
					else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					{
						var na = (Array)a.Clone();
						for (int i = 0; i < na.Length; i++)
							if (na.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) na.SetValue(ne, i);
						f.SetValue(c, na);
					}
					else if (v is Material m && c is Renderer) f.SetValue(c, m.Copy());
				}
		}

		internal static void Step()
		{
			Input.BeginFrame();
			foreach (var b in Behaviours())
				if (b.awoken && !b.started && b.enabled && !b.destroyed) { b.started = true; Call(b, "Start"); }
			// FixedUpdate and the physics step run exactly once a frame with a fixed 1/60 second,
			// where Unity may run them zero or several times a frame.
			Phase("FixedUpdate");
			Physics.Step();
			Phase("Update");
			Network.Poll();
			RunCoroutines();
			Phase("LateUpdate");
			GUI.Frame(Behaviours().Where(b => b.started && b.enabled && !b.destroyed).ToArray());
			foreach (var d in destroys.ToArray())
				if (Time.time >= d.Value) { destroys.Remove(d); DestroyNow(d.Key); }
			if (levelToLoad != null) LoadNow();
			Time.frameCount++;
		}

		static void Phase(string name)
		{
			foreach (var b in Behaviours())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, name);
		}

		static void LoadNow()
		{
			var name = levelToLoad;
			levelToLoad = null;
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0) { Debug.LogError("Level '" + name + "' is not in the build list"); return; }
			foreach (var g in objects.Where(g => g.transform.parent == null && !kept.Contains(g)).ToArray()) DestroyNow(g);
			Application.loadedLevel = index;
			Application.loadedLevelName = name;
			Build(scenes[index].Value);
			foreach (var g in Live())
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour) Call(c, "OnLevelWasLoaded", index, true);
		}
	}
}
