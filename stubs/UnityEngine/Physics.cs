// A plain stand-in for the Unity engine, written from the game's calls and not copied from Unity:
// bodies that move by their velocity, overlap tests that send the contact messages, and casts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Moves bodies by their velocity alone, with no gravity, mass or drag, unlike Unity, whose
	/// bodies fall by default. Each step it tests pairs of live 2D colliders for overlap and sends
	/// enter and exit messages when a contact starts or ends.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal virtual Vector2 half => Vector2.zero;
		internal virtual float radius2D => 0;
		internal bool live => !m_destroyed && enabled && gameObject.activeInHierarchy;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override float radius2D => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 half => new Vector2(size.x * Mathf.Abs(transform.lossyScale.x), size.y * Mathf.Abs(transform.lossyScale.y)) / 2;
	}

	public class Collision2D
	{
		public GameObject gameObject;
		public Collider2D collider;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
	}

	public static class Physics2D
	{
		static readonly HashSet<(Collider2D, Collider2D)> s_contacts = new HashSet<(Collider2D, Collider2D)>();
		static readonly HashSet<(Collider2D, Collider2D)> s_ignored = new HashSet<(Collider2D, Collider2D)>();

		static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b) => a.m_id < b.m_id ? (a, b) : (b, a);

		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
		{
			if (ignore) s_ignored.Add(Pair(a, b));
			else s_ignored.Remove(Pair(a, b));
		}

		internal static void Clear()
		{
			s_contacts.Clear();
			s_ignored.Clear();
		}

		static List<Collider2D> Colliders() =>
			Host.s_objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_components.OfType<Collider2D>()).Where(c => c.live).ToList();

		// Boxes with rounded corners: a circle is a point rounded by its radius, a box has none.
		static bool Overlap(Vector2 ca, Vector2 ha, float ra, Collider2D b)
		{
			Vector2 cb = b.transform.position, hb = b.half;
			float gx = Mathf.Abs(ca.x - cb.x) - ha.x - hb.x, gy = Mathf.Abs(ca.y - cb.y) - ha.y - hb.y, r = ra + b.radius2D;
			if (r <= 0) return gx < 0 && gy < 0;
			gx = Mathf.Max(gx, 0);
			gy = Mathf.Max(gy, 0);
			return gx * gx + gy * gy < r * r;
		}

		internal static void Step(float deltaTime)
		{
			foreach (var go in Host.s_objects.ToArray())
			{
				var body = go.GetComponent<Rigidbody2D>();
				if (body != null) go.transform.position += (Vector3)(body.velocity * deltaTime);
			}
			var colliders = Colliders();
			var touching = new HashSet<(Collider2D, Collider2D)>();
			// Any two colliders are tested, even with no body on either, unlike Unity, which needs
			// a Rigidbody2D in the pair; solid colliders that overlap are not pushed apart.
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if (a.gameObject != b.gameObject && !s_ignored.Contains(Pair(a, b)) && Overlap(a.transform.position, a.half, a.radius2D, b))
						touching.Add(Pair(a, b));
				}
			var left = s_contacts.Where(p => !touching.Contains(p)).ToList();
			var entered = touching.Where(p => !s_contacts.Contains(p)).ToList();
			s_contacts.Clear();
			s_contacts.UnionWith(touching);
			foreach (var (a, b) in left)
				if (a.live && b.live && (a.isTrigger || b.isTrigger))
				{
					Host.SendToScripts(a.gameObject, "OnTriggerExit2D", b);
					Host.SendToScripts(b.gameObject, "OnTriggerExit2D", a);
				}
			foreach (var (a, b) in entered)
			{
				if (!a.live || !b.live) continue;
				if (a.isTrigger || b.isTrigger)
				{
					Host.SendToScripts(a.gameObject, "OnTriggerEnter2D", b);
					Host.SendToScripts(b.gameObject, "OnTriggerEnter2D", a);
				}
				else
				{
					Host.SendToScripts(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, collider = b });
					Host.SendToScripts(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, collider = a });
				}
			}
		}

		// A zero direction tests the point alone.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~0) =>
			Linecast(origin, origin + direction.normalized * Mathf.Min(distance, 1000f), layerMask);

		// The first collider met along the line, sampled in small steps from its start.
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = ~0)
		{
			var colliders = Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
			// Unity's cast is exact; here a collider thinner than the gap between the 257 samples
			// can be missed.
			for (int i = 0; i <= 256; i++)
			{
				var p = Vector2.Lerp(start, end, i / 256f);
				foreach (var c in colliders)
					if (Overlap(p, Vector2.zero, 0, c)) return new RaycastHit2D { collider = c, point = p };
			}
			return default;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public void AddTorque(Vector3 torque) => angularVelocity += torque;

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			// The full force is added at any distance, and explosionRadius and mass are ignored,
			// unlike Unity, where the force falls off with distance.
			var away = transform.position - explosionPosition;
			velocity += (away.magnitude > 1e-5f ? away.normalized : Vector3.up) * explosionForce;
		}
	}

	public class Collider : Behaviour { }

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
	}

	public static class Physics
	{
		internal static void Step(float deltaTime)
		{
			foreach (var body in Host.s_objects.ToArray().SelectMany(go => go.m_components.OfType<Rigidbody>()))
			{
				body.transform.position += body.velocity * deltaTime;
				body.transform.rotation = Quaternion.Euler(body.angularVelocity * Mathf.Rad2Deg * deltaTime) * body.transform.rotation;
			}
		}

		// Against spheres, met from outside: the nearest point where the line enters one.
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			hitInfo = default;
			float best = 2;
			var d = end - start;
			foreach (var go in Host.s_objects.Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0))
				foreach (var s in go.m_components.OfType<SphereCollider>().Where(s => s.enabled))
				{
					var scale = go.transform.lossyScale;
					float r = s.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
					var f = start - go.transform.position;
					float a = Vector3.Dot(d, d), b = 2 * Vector3.Dot(f, d), disc = b * b - 4 * a * (Vector3.Dot(f, f) - r * r);
					if (a == 0 || disc < 0) continue;
					float t = (-b - Mathf.Sqrt(disc)) / (2 * a);
					if (t < 0 || t > 1 || t >= best) continue;
					best = t;
					hitInfo.point = start + d * t;
					hitInfo.normal = (hitInfo.point - go.transform.position).normalized;
				}
			return best <= 1;
		}
	}
}
