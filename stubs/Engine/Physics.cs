// Stand-in for Unity's physics: box bounds, a character controller on flat terrain, rigidbodies under gravity,
// raycasts against bounds, and trigger and collision messages when bounds begin to overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	[System.Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		/// <summary>
		/// An axis-aligned box from position and scale only, ignoring rotation and mesh shape.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
		public Rigidbody attachedRigidbody
		{
			get { for (var t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>()) return t.GetComponent<Rigidbody>(); return null; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
	}

	public class CharacterController : Collider
	{
		public float height = 2, radius = 0.5f;
		public Vector3 center;
		public Vector3 velocity;
		public CollisionFlags collisionFlags;
		public override Bounds bounds => new Bounds(transform.position + center, new Vector3(radius * 2, height, radius * 2));

		/// <summary>
		/// Only lifts the controller onto the flat terrain and never sets Sides or Above. It passes
		/// through other colliders, unlike Unity, which stops it against them.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			var start = transform.position;
			transform.position = start + motion;
			collisionFlags = CollisionFlags.None;
			var terrain = Terrain.activeTerrain;
			if (terrain)
			{
				float bottom = bounds.min.y, ground = terrain.SampleHeight(transform.position);
				if (bottom <= ground + 0.001f)
				{
					transform.position += new Vector3(0, ground - bottom, 0);
					collisionFlags = CollisionFlags.Below;
				}
			}
			velocity = (transform.position - start) / Time.deltaTime;
			return collisionFlags;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1, drag;
		public bool useGravity = true, isKinematic, freezeRotation;
		public Vector3 velocity, centerOfMass;
		internal Vector3 force;
		public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: force += f / mass; break;
				case ForceMode.Acceleration: force += f; break;
				case ForceMode.Impulse: velocity += f / mass; break;
				case ForceMode.VelocityChange: velocity += f; break;
			}
		}
	}

	public class Terrain : Behaviour
	{
		public static Terrain activeTerrain => World.Live().Select(g => g.GetComponent<Terrain>()).FirstOrDefault(t => t);
		// Flat: the height everywhere is the terrain's own height.
		public float SampleHeight(Vector3 worldPosition) { return transform.position.y; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
		public Transform transform => collider ? collider.transform : null;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Rigidbody rigidbody => collider.attachedRigidbody;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static void Reset() { touching.Clear(); }

		static Collider[] Colliders() { return World.Live().SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed).ToArray(); }
		static Vector3 Velocity(Collider c)
		{
			var r = c.attachedRigidbody;
			return r ? r.velocity : c is CharacterController cc ? cc.velocity : Vector3.zero;
		}

		/// <summary>
		/// Bodies move under gravity, force and drag and rest on the terrain, but they never push
		/// each other or rotate, and overlaps only send messages. Unity resolves the contacts.
		/// </summary>
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			var terrain = Terrain.activeTerrain;
			foreach (var body in World.Live().Select(g => g.GetComponent<Rigidbody>()).Where(b => b && !b.isKinematic).ToArray())
			{
				if (body.useGravity) body.velocity += gravity * dt;
				body.velocity += body.force * dt;
				body.force = Vector3.zero;
				body.velocity *= 1 / (1 + body.drag * dt);
				body.transform.position += body.velocity * dt;
				var col = body.GetComponent<Collider>();
				if (terrain && col && !col.isTrigger)
				{
					float bottom = col.bounds.min.y, ground = terrain.SampleHeight(body.transform.position);
					if (bottom < ground)
					{
						body.transform.position += new Vector3(0, ground - bottom, 0);
						if (body.velocity.y < 0) body.velocity.y = 0;
					}
				}
			}
			var colliders = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.transform.root == b.transform.root || !a.bounds.Intersects(b.bounds)) continue;
					bool moving(Collider c) => c.attachedRigidbody || c is CharacterController;
					if (a.isTrigger == b.isTrigger && (a.isTrigger || !a.attachedRigidbody && !b.attachedRigidbody)) continue;
					if ((a.isTrigger || b.isTrigger) && !moving(a.isTrigger ? b : a)) continue;
					now.Add((a, b));
					bool trigger = a.isTrigger || b.isTrigger, began = !touching.Contains((a, b));
					if (trigger)
					{
						var message = began ? "OnTriggerEnter" : "OnTriggerStay";
						a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
					}
					else if (began)
					{
						// OnCollisionStay and OnCollisionExit are never sent here, though Unity
						// sends both.
						a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b, relativeVelocity = Velocity(a) - Velocity(b) }, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a, relativeVelocity = Velocity(b) - Velocity(a) }, SendMessageOptions.DontRequireReceiver);
					}
				}
			foreach (var (a, b) in touching)
				if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && a && b)
				{
					a.gameObject.SendMessage("OnTriggerExit", b, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage("OnTriggerExit", a, SendMessageOptions.DontRequireReceiver);
				}
			touching = now;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (var c in Colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.IntersectRay(ray, out var d) && d <= distance && d < hit.distance)
					hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
			return hit.collider != null;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, ~0); }
	}
}
