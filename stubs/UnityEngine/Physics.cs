// Part of a headless stand-in of the Unity engine: plain rigid-body physics, colliders, contacts and joints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotation = 112, FreezeAll = 126
	}

	public sealed class Rigidbody : Component
	{
		[NonSerialized] Vector3 m_Velocity, m_AngularVelocity;
		[NonSerialized] internal Vector3 accel, dv, angAccel, dw;
		// Where the last step left it, and who leads in a joint this step: 2 moved or its velocity set by the game
		// since, 1 kinematic, 0 free.
		[NonSerialized] internal bool stepped, velocitySet;
		[NonSerialized] internal Vector3 stepLocal;
		[NonSerialized] internal Transform stepParent;
		[NonSerialized] internal int lead;
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float maxAngularVelocity { get; set; } = 7;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; velocitySet = true; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
		/// <summary>
		/// Always the transform's position here; Unity derives the centre of mass from the attached
		/// colliders unless it has been set.
		/// </summary>
		public Vector3 worldCenterOfMass { get { return transform.position; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddForce(Vector3 force, ForceMode mode) { Push(force, mode, ref accel, ref dv); }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
		public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z)); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode) { Push(torque, mode, ref angAccel, ref dw); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 c = worldCenterOfMass;
			float dist = Vector3.Distance(c, explosionPosition);
			if (explosionRadius > 0 && dist > explosionRadius) return;
			float falloff = explosionRadius > 0 ? 1 - dist / explosionRadius : 1;
			AddForce((c - (explosionPosition - Vector3.up * upwardsModifier)).normalized * explosionForce * falloff, mode);
		}
		// Torques use an inertia of mass (no tensor): the turn is plain, not drawn.
		void Push(Vector3 v, ForceMode mode, ref Vector3 perSecond, ref Vector3 now)
		{
			if (mode == ForceMode.Force) perSecond += v / mass;
			else if (mode == ForceMode.Acceleration) perSecond += v;
			else if (mode == ForceMode.Impulse) now += v / mass;
			else now += v;
		}

		internal void Integrate(float dt)
		{
			if (isKinematic)
			{
				accel = dv = angAccel = dw = Vector3.zero;
				return;
			}
			Vector3 v = (m_Velocity + ((useGravity ? Physics.gravity : Vector3.zero) + accel) * dt + dv) * Mathf.Clamp01(1 - drag * dt);
			Vector3 w = Vector3.ClampMagnitude((m_AngularVelocity + angAccel * dt + dw) * Mathf.Clamp01(1 - angularDrag * dt), maxAngularVelocity);
			accel = dv = angAccel = dw = Vector3.zero;
			m_Velocity = Freeze(v, 2);
			m_AngularVelocity = Freeze(w, 16);
			transform.position += m_Velocity * dt;
			if (m_AngularVelocity != Vector3.zero) transform.rotation = Quaternion.AngleAxis(m_AngularVelocity.magnitude * dt * Mathf.Rad2Deg, m_AngularVelocity) * transform.rotation;
		}
		internal Vector3 Freeze(Vector3 v, int firstFlag)
		{
			for (int i = 0; i < 3; i++) if (((int)constraints & firstFlag << i) != 0) v[i] = 0;
			return v;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public Bounds bounds { get { return WorldBounds(); } }
		internal virtual Bounds WorldBounds() { return BoxBounds(Vector3.zero, Vector3.one); }
		internal virtual bool Sphere(out Vector3 center, out float radius) { center = Vector3.zero; radius = 0; return false; }
		internal Bounds BoxBounds(Vector3 center, Vector3 size)
		{
			Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
			return b;
		}
		internal float MaxScale { get { Vector3 s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
		internal bool InWorld { get { return enabled && go.activeInHierarchy && !destroyed; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds WorldBounds() { return BoxBounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Bounds WorldBounds() { Sphere(out Vector3 c, out float r); return new Bounds(c, Vector3.one * (2 * r)); }
		internal override bool Sphere(out Vector3 c, out float r) { c = transform.TransformPoint(center); r = radius * MaxScale; return true; }
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;
		internal Collider m_This;
		public Vector3 point { get { return m_Point; } }
		public Collider thisCollider { get { return m_This; } }
	}

	public class Collision
	{
		internal Rigidbody m_Rigidbody;
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts;
		internal Vector3 m_RelativeVelocity;
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider.transform; } }
		public GameObject gameObject { get { return transform.gameObject; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}

	// A joint holds its place from its connected body (in world axes, as when they were joined). The end that
	// leads stays and the other follows at its speed: a body the game moved or set the velocity of since the last
	// step leads, then a kinematic one or an end with no body; two free bodies share the move and their momentum.
	public class Joint : Component
	{
		Rigidbody m_ConnectedBody;
		Vector3 offset;
		public Rigidbody connectedBody
		{
			get { return m_ConnectedBody; }
			set { m_ConnectedBody = value; if (value != null) offset = transform.position - value.transform.position; }
		}
		/// <summary>
		/// Hold never reads it, so it does not break the joint, whereas Unity breaks a joint once
		/// the force on it passes this value.
		/// </summary>
		public float breakForce { get; set; } = Mathf.Infinity;
		public Vector3 anchor { get; set; }
		public Vector3 axis { get; set; } = Vector3.right;

		/// <summary>
		/// Only positions are corrected, and neither end's rotation is touched, whereas a Unity
		/// FixedJoint also keeps the two bodies' relative rotation.
		/// </summary>
		internal void Hold()
		{
			Rigidbody a = GetComponentInParent<Rigidbody>(), b = connectedBody;
			if (b == null || !b.go.activeInHierarchy || a == b) return;
			int la = a != null ? a.lead : 1, lb = b.lead;
			float wa = a != null && (la < lb || la + lb == 0) ? 1 / a.mass : 0, wb = lb < la || la + lb == 0 ? 1 / b.mass : 0;
			if (wa + wb == 0) return;
			Vector3 error = b.transform.position + offset - transform.position;
			Vector3 va = a == null || a.isKinematic ? Vector3.zero : a.velocity, vb = b.isKinematic ? Vector3.zero : b.velocity;
			Vector3 v = (va * wb + vb * wa) / (wa + wb);
			if (wa > 0) a.transform.position += error * (wa / (wa + wb));
			if (wb > 0) b.transform.position -= error * (wb / (wa + wb));
			if (wa > 0 && !a.isKinematic) a.velocity = v;
			if (wb > 0 && !b.isKinematic) b.velocity = v;
			if (a != null) a.lead = Math.Max(a.lead, lb);
			b.lead = Math.Max(lb, la);
		}
	}
	public class FixedJoint : Joint { }
	/// <summary>
	/// Hold treats it like a fixed joint because it never reads axis or anchor, so it keeps the
	/// offset rather than swinging about the axis as Unity's hinge does.
	/// </summary>
	public class HingeJoint : Joint { }

	public struct LayerMask
	{
		int m_Mask;
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
	}

	public static class Physics
	{
		public const int AllLayers = -1;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		internal class Contact
		{
			internal Collider a, b;
			internal bool trigger;
			internal ContactPoint[] points;
		}
		internal static readonly Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();
		const float Slop = 1E-03f;

		static Collider[] AllColliders() { return Array.FindAll(Object.FindObjectsOfType<Collider>(), c => c.enabled); }

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			// Tests against each collider's world bounding box, so a point near a sphere or a
			// rotated box can count as inside, where Unity tests the collider's real shape.
			return Array.FindAll(AllColliders(), c => (layerMask & 1 << c.gameObject.layer) != 0 && c.bounds.SqrDistance(position) <= radius * radius);
		}

		// Direction (unit) to move a out of b, and how far; false when they are apart by more than the slop.
		static bool Separation(Collider a, Bounds ba, Collider b, Bounds bb, RigidbodyConstraints frozen, out Vector3 normal, out float depth)
		{
			bool sa = a.Sphere(out Vector3 ca, out float ra), sb = b.Sphere(out Vector3 cb, out float rb);
			normal = Vector3.zero;
			depth = 0;
			if (sa && sb)
			{
				Vector3 d = ca - cb;
				depth = ra + rb - d.magnitude;
				normal = d.sqrMagnitude > 1E-10f ? d.normalized : Vector3.up;
				return depth > -Slop;
			}
			if (sa || sb)
			{
				Vector3 c = sa ? ca : cb, q = (sa ? bb : ba).ClosestPoint(c);
				float r = sa ? ra : rb;
				if ((c - q).sqrMagnitude > 1E-10f)
				{
					depth = r - (c - q).magnitude;
					normal = (sa ? c - q : q - c).normalized;
					return depth > -Slop;
				}
			}
			// Boxes meet as their world axis-aligned bounds, so a rotated box acts as the larger
			// upright box around it, unlike Unity, which tests the oriented box.
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float o = Mathf.Min(ba.max[i] - bb.min[i], bb.max[i] - ba.min[i]);
				if (o < -Slop) return false;
				if (((int)frozen & 2 << i) != 0 || o >= best) continue;
				best = o;
				normal = Vector3.zero;
				normal[i] = ba.center[i] < bb.center[i] ? -1 : 1;
			}
			depth = best;
			return best != float.MaxValue;
		}

		internal static void Step(float dt)
		{
			Dictionary<Rigidbody, Vector3> before = new Dictionary<Rigidbody, Vector3>(ReferenceEqualityComparer.Instance);
			Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
			foreach (Rigidbody r in bodies)
			{
				r.lead = r.velocitySet || r.stepped && ReferenceEquals(r.transform.parentT, r.stepParent) && r.transform.localPosition != r.stepLocal ? 2 : r.isKinematic ? 1 : 0;
				r.Integrate(dt);
				before[r] = r.velocity;
			}
			Joint[] joints = Object.FindObjectsOfType<Joint>();
			for (int pass = 0; pass < 4; pass++)
				foreach (Joint j in joints) j.Hold();
			Collider[] cols = AllColliders();
			Rigidbody[] owner = Array.ConvertAll(cols, c => c.attachedRigidbody);
			for (int i = 0; i < cols.Length; i++)
			{
				Rigidbody r = owner[i];
				if (r == null || r.isKinematic || cols[i].isTrigger) continue;
				for (int j = 0; j < cols.Length; j++)
				{
					Rigidbody o = owner[j];
					// Only a dynamic body against a static or kinematic collider is pushed apart.
					// Two dynamic bodies can pass through each other here and only get messages,
					// whereas Unity would separate them.
					if (cols[j].isTrigger || o != null && (!o.isKinematic || o == r)) continue;
					if (!Separation(cols[i], cols[i].bounds, cols[j], cols[j].bounds, r.constraints, out Vector3 n, out float depth) || depth <= 0) continue;
					r.transform.position += r.Freeze(n * depth, 2);
					float into = Vector3.Dot(r.velocity, n);
					// Only the part of the velocity going into the surface is removed, with no
					// bounce and no friction, while Unity applies the colliders' friction.
					if (into < 0) r.velocity -= n * into;
				}
			}
			foreach (Rigidbody r in bodies)
			{
				r.stepped = true;
				r.stepLocal = r.transform.localPosition;
				r.stepParent = r.transform.parentT;
				r.velocitySet = false;
			}
			HashSet<(int, int)> touching = new HashSet<(int, int)>();
			Bounds[] bounds = Array.ConvertAll(cols, c => c.bounds);
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					Rigidbody ri = owner[i], rj = owner[j];
					if (ri == null && rj == null || ri == rj) continue;
					bool trigger = cols[i].isTrigger || cols[j].isTrigger;
					if (!trigger && (ri == null || ri.isKinematic) && (rj == null || rj.isKinematic)) continue;
					if (!bounds[i].Intersects(new Bounds(bounds[j].center, bounds[j].size + Vector3.one * (2 * Slop)))) continue;
					if (!Separation(cols[i], bounds[i], cols[j], bounds[j], RigidbodyConstraints.None, out Vector3 n, out float depth)) continue;
					Collider a = cols[i], b = cols[j];
					if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; n = -n; }
					(int, int) key = (a.GetInstanceID(), b.GetInstanceID());
					touching.Add(key);
					Bounds overlap = new Bounds();
					overlap.SetMinMax(Vector3.Max(bounds[i].min, bounds[j].min), Vector3.Min(bounds[i].max, bounds[j].max));
					// One contact point at the centre of the overlap of the two bounding boxes,
					// where Unity reports points on the surfaces that actually touch.
					ContactPoint p = new ContactPoint { m_Point = overlap.center, m_Normal = n, m_This = a };
					bool entered = !contacts.TryGetValue(key, out Contact c);
					if (entered) contacts[key] = c = new Contact { a = a, b = b, trigger = trigger };
					c.points = new[] { p };
					Send(c, entered ? "Enter" : "Stay", before);
				}
			foreach (KeyValuePair<(int, int), Contact> kv in new List<KeyValuePair<(int, int), Contact>>(contacts))
			{
				if (touching.Contains(kv.Key)) continue;
				contacts.Remove(kv.Key);
				if (kv.Value.a.InWorld && kv.Value.b.InWorld) Send(kv.Value, "Exit", before);
			}
		}

		static void Send(Contact c, string phase, Dictionary<Rigidbody, Vector3> before)
		{
			Rigidbody ra = c.a.attachedRigidbody, rb = c.b.attachedRigidbody;
			Vector3 va = ra != null && before.TryGetValue(ra, out Vector3 v1) ? v1 : Vector3.zero, vb = rb != null && before.TryGetValue(rb, out Vector3 v2) ? v2 : Vector3.zero;
			ContactPoint p = c.points[0];
			if (c.trigger)
			{
				Deliver(c.a, ra, "OnTrigger" + phase, c.b);
				Deliver(c.b, rb, "OnTrigger" + phase, c.a);
				return;
			}
			// As in the engine, an exit carries no contact points.
			bool exit = phase == "Exit";
			Deliver(c.a, ra, "OnCollision" + phase, new Collision { m_Collider = c.b, m_Rigidbody = rb, m_RelativeVelocity = vb - va, m_Contacts = exit ? new ContactPoint[0] : c.points });
			ContactPoint q = new ContactPoint { m_Point = p.m_Point, m_Normal = -p.m_Normal, m_This = c.b };
			Deliver(c.b, rb, "OnCollision" + phase, new Collision { m_Collider = c.a, m_Rigidbody = ra, m_RelativeVelocity = va - vb, m_Contacts = exit ? new ContactPoint[0] : new[] { q } });
		}
		static void Deliver(Collider self, Rigidbody body, string message, object arg)
		{
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (body != null && !ReferenceEquals(body.gameObject, self.gameObject)) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
