// Stand-in for the Unity 4 engine's object model: objects, components, messages, coroutines.
// It does only what the game's scripts call, in the plainest way that lets them run as Unity runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives only the name, unlike Unity, which adds the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		internal virtual Object Copy() { var c = (Object)MemberwiseClone(); c.destroyed = false; return c; }
		public static void Destroy(Object obj, float t = 0) { World.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object obj) { World.Keep(obj); }
		public static Object Instantiate(Object original) { return World.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.Instantiate(original, position, rotation); }
		public static Object[] FindObjectsOfType(Type type) { return World.FindObjectsOfType(type); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, prefab, awoken;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			// While World.makingPrefabs is set, the new object is marked as a prefab and left out
			// of World.objects; in Unity every new GameObject is placed in the scene.
			prefab = World.makingPrefabs;
			awoken = !prefab && !World.loading;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			if (!prefab) World.objects.Add(this);
		}
		internal GameObject(string name, bool prefab) { this.name = name; this.prefab = prefab; if (!prefab) World.objects.Add(this); }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { active = value; if (value) World.AwakeTree(this); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { r.m_Type0, r.m_Type1 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (awoken && activeInHierarchy) World.Awake(c);
			return c;
		}
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		/// <summary>
		/// Compares the strings only, so a tag that is not defined just gives false here, unlike
		/// Unity, which throws.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }
		public Component[] GetComponentsInChildren(Type type) { return transform.GetComponentsInChildren(type); }

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public NetworkView networkView => GetComponent<NetworkView>();

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { World.Send(new[] { this }, methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { World.Send(transform.Tree().Select(t => t.gameObject), methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			var list = new List<GameObject>();
			for (var t = transform; t != null; t = t.parent) list.Add(t.gameObject);
			World.Send(list, methodName, value, options);
		}

		/// <summary>
		/// Matches the whole name only, so a "parent/child" path is not resolved as it is in Unity.
		/// </summary>
		public static GameObject Find(string name) { return World.Live().FirstOrDefault(g => g.name == name); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return World.Live().Where(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) { return gameObject.tag == t; }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type).FirstOrDefault(); }
		public Component[] GetComponentsInChildren(Type type)
		{
			return transform.Tree().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Collider collider => gameObject.collider;
		public Renderer renderer => gameObject.renderer;
		public AudioSource audio => gameObject.audio;
		public NetworkView networkView => gameObject.networkView;
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.BroadcastMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessageUpwards(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled == value) return; isEnabled = value; if (awoken) World.Call(this, value ? "OnEnable" : "OnDisable"); }
		}
		internal bool awoken, started;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return World.StartCoroutine(this, routine); }
		public void Invoke(string methodName, float time) { World.invokes.Add(new World.Invocation { owner = this, method = methodName, at = Time.time + time, rate = -1 }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { World.invokes.Add(new World.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate }); }
		public void CancelInvoke() { World.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { World.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitingOn;
		internal float resumeAt;
		internal bool done;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }
}
