// Stand-in for the game engine (not the engine): plain physics. Shapes are axis-aligned boxes and
// spheres without rotation; bodies fall and stand on colliders below them; triggers, raycasts and
// overlap queries are exact for those shapes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal override bool IsEnabled { get { return enabled; } }

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		/// <summary>
		/// The shape's center is always the transform's position. Unity's BoxCollider and
		/// SphereCollider have a center offset, but here there is none, so a shifted collider is
		/// tested at its object's origin.
		/// </summary>
		internal Vector3 WorldCenter { get { return transform.position; } }

		// Half size of the box, or the radius on each axis for a sphere.
		internal virtual Vector3 Extents { get { return Vector3.zero; } }

		internal bool IsSphere { get { return this is SphereCollider; } }

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override Vector3 Extents { get { return Vector3.Scale(Abs(transform.lossyScale), size) * 0.5f; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal float WorldRadius
		{
			get
			{
				Vector3 s = Abs(transform.lossyScale);
				return radius * Math.Max(s.x, Math.Max(s.y, s.z));
			}
		}

		internal override Vector3 Extents { get { return Vector3.one * WorldRadius; } }
	}

	public class Rigidbody : Component
	{
		[NonSerialized] public Vector3 velocity;
		[NonSerialized] public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;

		/// <summary>
		/// Velocity changes at once by force times 0.02, ignoring mass. Unity's default force mode
		/// instead divides by the body's mass and scales by the fixed timestep when the next
		/// physics step runs.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force * 0.02f; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask
	{
		static string[] names;
		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }

		public static implicit operator LayerMask(int value) { return new LayerMask { mask = value }; }

		static string[] Names
		{
			get
			{
				if (names != null) return names;
				names = new string[32];
				names[0] = "Default";
				names[1] = "TransparentFX";
				names[2] = "Ignore Raycast";
				names[4] = "Water";
				names[5] = "UI";
				string path = Path.Combine(AppContext.BaseDirectory, "TagManager.asset");
				if (!File.Exists(path)) return names;
				int index = -1;
				foreach (string line in File.ReadAllLines(path))
				{
					string t = line.Trim();
					if (t == "layers:") index = 0;
					else if (index >= 0 && index < 32 && t.StartsWith("-"))
					{
						string name = t.Substring(1).Trim();
						if (name.Length > 0) names[index] = name;
						index++;
					}
					else if (index >= 0) break;
				}
				return names;
			}
		}

		public static int NameToLayer(string layerName) { return Array.IndexOf(Names, layerName); }

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) m |= 1 << layer;
			}
			return m;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;
		const float Gravity = -9.81f;
		static readonly bool[,] ignored = new bool[32, 32];
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void ResetLayers()
		{
			Array.Clear(ignored, 0, ignored.Length);
			touching.Clear();
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		static bool Ignored(Collider a, Collider b) { return ignored[a.gameObject.layer, b.gameObject.layer]; }

		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Component c in World.LiveComponents(typeof(Collider)))
				if (((Collider)c).enabled) list.Add((Collider)c);
			return list;
		}

		// --- the step: bodies, ground, triggers ---

		internal static void Step(float dt)
		{
			List<Collider> colliders = LiveColliders();
			foreach (Component c in World.LiveComponents(typeof(Rigidbody)))
			{
				Rigidbody body = (Rigidbody)c;
				if (body.isKinematic) continue;
				if (body.useGravity) body.velocity.y += Gravity * dt;
				List<Collider> own = colliders.FindAll(col => !col.isTrigger && col.attachedRigidbody == body);
				float[] bottoms = own.ConvertAll(col => col.WorldCenter.y - col.Extents.y).ToArray();
				body.transform.position += body.velocity * dt;
				float lift = 0f;
				for (int i = 0; i < own.Count; i++)
				{
					Collider col = own[i];
					float center = col.WorldCenter.y, bottom = center - col.Extents.y, before = bottoms[i];
					float top = Ground(col, colliders, other => other.attachedRigidbody == body || Ignored(col, other), t => bottom < t && (before >= t - 1e-4f || center >= t));
					lift = Math.Max(lift, top - bottom);
				}
				if (lift > 0f)
				{
					body.transform.position += new Vector3(0f, lift, 0f);
					if (body.velocity.y < 0f) body.velocity.y = 0f;
				}
			}
			Triggers(colliders);
		}

		// The ground under c: the highest top, one that fits, of a non-trigger collider not skipped
		// whose x-z footprint overlaps c's; NegativeInfinity when there is none.
		internal static float Ground(Collider c, List<Collider> colliders, Predicate<Collider> skip, Predicate<float> fits)
		{
			Vector3 bc = c.WorldCenter, be = c.Extents;
			float ground = float.NegativeInfinity;
			foreach (Collider other in colliders)
			{
				if (other.isTrigger || skip(other)) continue;
				Vector3 oc = other.WorldCenter, oe = other.Extents;
				if (Math.Abs(bc.x - oc.x) >= be.x + oe.x || Math.Abs(bc.z - oc.z) >= be.z + oe.z || !fits(oc.y + oe.y)) continue;
				ground = Math.Max(ground, oc.y + oe.y);
			}
			return ground;
		}

		static void Triggers(List<Collider> colliders)
		{
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || Ignored(a, b)) continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || (ra != null && ra == rb) || !Overlap(a, b)) continue;
					now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
				}
			}
			HashSet<(Collider, Collider)> before = touching;
			touching = now;
			foreach ((Collider, Collider) pair in now)
				SendBoth(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach ((Collider, Collider) pair in before)
				if (!now.Contains(pair)) SendBoth(pair, "OnTriggerExit");
		}

		static void SendBoth((Collider, Collider) pair, string message)
		{
			Send(pair.Item1, pair.Item2, message);
			Send(pair.Item2, pair.Item1, message);
		}

		static void Send(Collider self, Collider other, string message)
		{
			if (self.destroyed || !self.gameObject.activeInHierarchy) return;
			Deliver(self.gameObject, other, message);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) Deliver(body.gameObject, other, message);
		}

		static void Deliver(GameObject go, Collider other, string message)
		{
			// Only enabled behaviours get trigger messages here. Unity also sends them to disabled
			// MonoBehaviours.
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled) World.Notify(mb, message, other);
		}

		// --- shapes ---

		static bool Overlap(Collider a, Collider b)
		{
			if (a.IsSphere && b.IsSphere)
				return Vector3.Distance(a.WorldCenter, b.WorldCenter) < ((SphereCollider)a).WorldRadius + ((SphereCollider)b).WorldRadius;
			if (a.IsSphere) return SphereTouches(a.WorldCenter, ((SphereCollider)a).WorldRadius, b);
			if (b.IsSphere) return SphereTouches(b.WorldCenter, ((SphereCollider)b).WorldRadius, a);
			Vector3 d = a.WorldCenter - b.WorldCenter, e = a.Extents + b.Extents;
			return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
		}

		static bool SphereTouches(Vector3 center, float radius, Collider c)
		{
			if (c.IsSphere) return Vector3.Distance(center, c.WorldCenter) <= radius + ((SphereCollider)c).WorldRadius;
			Vector3 min = c.WorldCenter - c.Extents, max = c.WorldCenter + c.Extents;
			Vector3 closest = new Vector3(Mathf.Clamp(center.x, min.x, max.x), Mathf.Clamp(center.y, min.y, max.y), Mathf.Clamp(center.z, min.z, max.z));
			return Vector3.Distance(center, closest) <= radius;
		}

		static bool Contains(Collider c, Vector3 point)
		{
			if (c.IsSphere) return Vector3.Distance(point, c.WorldCenter) < ((SphereCollider)c).WorldRadius;
			Vector3 d = point - c.WorldCenter, e = c.Extents;
			return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
		}

		// Distance along the ray to the shape's surface, or -1 when the ray misses it.
		static float Intersect(Collider c, Vector3 origin, Vector3 dir)
		{
			Vector3 center = c.WorldCenter;
			if (c.IsSphere)
			{
				float r = ((SphereCollider)c).WorldRadius;
				Vector3 oc = origin - center;
				float b = Vector3.Dot(oc, dir), disc = b * b - (oc.sqrMagnitude - r * r);
				if (disc < 0) return -1f;
				float t = -b - (float)Math.Sqrt(disc);
				if (t < 0) return -1f;
				return t;
			}
			Vector3 min = center - c.Extents, max = center + c.Extents;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(dir[axis]) < 1e-9f)
				{
					if (origin[axis] < min[axis] || origin[axis] > max[axis]) return -1f;
					continue;
				}
				float t1 = (min[axis] - origin[axis]) / dir[axis], t2 = (max[axis] - origin[axis]) / dir[axis];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tNear = Math.Max(tNear, t1);
				tFar = Math.Min(tFar, t2);
				if (tNear > tFar) return -1f;
			}
			if (tNear < 0) return -1f;
			return tNear;
		}

		// --- queries ---

		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = float.PositiveInfinity;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || Contains(c, origin)) continue;
				float t = Intersect(c, origin, dir);
				if (t < 0 || t > maxDistance || t >= best) continue;
				best = t;
				hit = new RaycastHit { point = origin + dir * t, distance = t, collider = c };
			}
			return hit.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, out _, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in LiveColliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && SphereTouches(position, radius, c)) found.Add(c);
			return found.ToArray();
		}
	}
}
