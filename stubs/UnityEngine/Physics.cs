// Stand-in for Unity's UnityEngine (not rebuilt): colliders, ray casts (a ray that starts inside a collider does not hit it), triggers, and a navigation stand-in whose walkable surface is the plane y = 0 less what stands on it; paths are straight lines.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		bool enabledValue = true;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public bool isTrigger;

		internal virtual bool Cast(Ray ray, out float distance) { distance = 0; return false; }
		internal virtual bool Holds(Vector3 p) { return false; }
		public Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.position, Vector3.zero);
				foreach(Vector3 c in Corners()) b.Encapsulate(c);
				return b;
			}
		}
		internal virtual IEnumerable<Vector3> Corners() { yield return transform.position; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Cast(Ray ray, out float distance)
		{
			Matrix4x4 w = transform.worldToLocalMatrix;
			Vector3 o = w.MultiplyPoint3x4(ray.origin) - center, d = w.MultiplyVector(ray.direction);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0;
			for(int i = 0; i < 3; i++)
			{
				float h = Mathf.Max(size[i] / 2, 1e-4f);
				if(Mathf.Abs(d[i]) < 1e-9f)
				{
					if(o[i] < -h || o[i] > h) return false;
					continue;
				}
				float a = (-h - o[i]) / d[i], b = (h - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(a, b));
				far = Mathf.Min(far, Mathf.Max(a, b));
			}
			if(near > far || near < 0) return false;
			Vector3 hit = transform.TransformPoint(center + o + d * near);
			distance = Vector3.Distance(ray.origin, hit);
			return true;
		}
		internal override bool Holds(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p) - center;
			return Mathf.Abs(l.x) <= size.x / 2 && Mathf.Abs(l.y) <= size.y / 2 && Mathf.Abs(l.z) <= size.z / 2;
		}
		internal override IEnumerable<Vector3> Corners()
		{
			for(int i = 0; i < 8; i++)
				yield return transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i >> 2) * 2 - 1)));
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }

		internal override bool Cast(Ray ray, out float distance)
		{
			return Physics.Sphere(ray, WorldCenter, WorldRadius, out distance);
		}
		internal override bool Holds(Vector3 p) { return (p - WorldCenter).magnitude <= WorldRadius; }
		internal override IEnumerable<Vector3> Corners()
		{
			yield return WorldCenter - Vector3.one * WorldRadius;
			yield return WorldCenter + Vector3.one * WorldRadius;
		}
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2;
		public Vector3 center;
		public Vector3 velocity { get; internal set; }
		/// <summary>
		/// Grounding here depends only on height: the transform's y minus half the height must be
		/// within 0.01 of the plane y = 0, whereas Unity reports whether the last Move touched
		/// ground below.
		/// </summary>
		public bool isGrounded { get { return transform.position.y - height / 2 <= 0.01f; } }

		internal override bool Cast(Ray ray, out float distance) { return Physics.Sphere(ray, transform.TransformPoint(center), radius, out distance); }
		internal override bool Holds(Vector3 p) { return (p - transform.TransformPoint(center)).magnitude <= radius; }
		/// <summary>
		/// Unlike Unity's CharacterController.Move, this stub only adds the motion to the position,
		/// with no collision, sliding or step handling, and returns nothing instead of collision
		/// flags.
		/// </summary>
		public void Move(Vector3 motion) { transform.position += motion; velocity = motion / Time.deltaTime; }
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation;
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		internal static bool Sphere(Ray ray, Vector3 c, float r, out float distance)
		{
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			distance = 0;
			if(disc < 0 || q <= 0) return false;
			distance = -b - Mathf.Sqrt(disc);
			return distance >= 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach(GameObject g in Scene.Objects.ToList())
			{
				if(!g.activeInHierarchy || ((1 << g.layer) & layerMask) == 0) continue;
				foreach(Collider c in g.GetComponents<Collider>())
				{
					float d;
					// Triggers are always skipped here; Unity's ray casts hit triggers by default.
					if(!c.enabled || c.isTrigger || !c.Cast(ray, out d) || d > maxDistance || d >= hit.distance) continue;
					// The normal is always the reversed ray direction, not the surface normal that
					// Unity reports.
					hit = new RaycastHit { distance = d, point = ray.GetPoint(d), normal = -ray.direction, collider = c };
				}
			}
			return hit.collider != null;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}

		static HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();

		/// <summary>Calls OnTriggerEnter/OnTriggerExit when a moving collider (one with a CharacterController or Rigidbody) enters or leaves a trigger.</summary>
		internal static void Triggers()
		{
			List<Collider> live = Scene.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();
			List<Collider> movers = live.Where(c => !c.isTrigger && (c is CharacterController || c.GetComponent<Rigidbody>() != null)).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach(Collider t in live.Where(c => c.isTrigger))
				foreach(Collider m in movers)
					if(m.gameObject != t.gameObject && t.Holds(m.transform.position)) now.Add((t, m));
			foreach((Collider, Collider) p in now.Except(inside).ToList()) Tell(p, "OnTriggerEnter");
			foreach((Collider, Collider) p in inside.Except(now).ToList()) if(p.Item1 && p.Item2) Tell(p, "OnTriggerExit");
			inside = now;
		}
		static void Tell((Collider, Collider) p, string message)
		{
			foreach(Behaviour b in Scene.Live(p.Item1.gameObject).ToList()) Scene.Call(b, message, p.Item2);
			foreach(Behaviour b in Scene.Live(p.Item2.gameObject).ToList()) Scene.Call(b, message, p.Item1);
		}
		internal static void Clear() { inside.Clear(); }
	}

	public struct NavMeshHit
	{
		public Vector3 position;
		public float distance;
		public bool hit;
	}

	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
		public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
		public void ClearCorners() { corners = new Vector3[0]; }
	}

	public static class NavMesh
	{
		/// <summary>The nearest walkable point: on the ground plane, outside the footprint of anything standing on it lower than head height.</summary>
		public static bool SamplePosition(Vector3 source, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			Vector3 p = new Vector3(source.x, 0, source.z);
			List<Bounds> obstacles = Scene.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>())
				.Where(c => c.enabled && !c.isTrigger && !(c is CharacterController)).Select(c => c.bounds)
				.Where(b => b.max.y > 0.05f && b.min.y < 2.1f).ToList();
			for(int pass = 0; pass < 4; pass++)
				foreach(Bounds b in obstacles)
				{
					if(p.x <= b.min.x || p.x >= b.max.x || p.z <= b.min.z || p.z >= b.max.z) continue;
					float[] push = { p.x - b.min.x, b.max.x - p.x, p.z - b.min.z, b.max.z - p.z };
					int side = System.Array.IndexOf(push, push.Min());
					if(side == 0) p.x = b.min.x - 0.5f;
					else if(side == 1) p.x = b.max.x + 0.5f;
					else if(side == 2) p.z = b.min.z - 0.5f;
					else p.z = b.max.z + 0.5f;
				}
			float d = Vector3.Distance(source, p);
			hit = new NavMeshHit { position = p, distance = d, hit = !float.IsNaN(d) && d <= maxDistance };
			if(!hit.hit) hit.position = Vector3.zero;
			return hit.hit;
		}
		public static bool CalculatePath(Vector3 from, Vector3 to, int areaMask, NavMeshPath path)
		{
			// The area mask is ignored, and every path is a straight two-corner line with status
			// PathComplete, while Unity routes around obstacles and can report partial or invalid
			// paths.
			path.corners = new[] { new Vector3(from.x, 0, from.z), new Vector3(to.x, 0, to.z) };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
	}
}
