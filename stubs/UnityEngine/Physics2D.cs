// Stand-in for Unity's 2D physics (not Unity): in each fixed step a Rigidbody2D moves by its
// velocity, and when one of its colliders first touches another, OnCollisionEnter2D goes to the
// behaviours of both objects with the contact normal.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CollisionDetectionMode2D { Discrete, Continuous }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float drag;
		public float gravityScale = 1;
		public bool freezeRotation;
		public CollisionDetectionMode2D collisionDetectionMode;

		// Mass 1 and force mode: one fixed step of the force goes into the velocity.
		public void AddForce(Vector2 force) { velocity = velocity + force * (float)Player.FixedTime; }
	}

	public class Collider2D : Behaviour { }

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public struct ContactPoint2D
	{
		public Vector2 normal;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject;
		public ContactPoint2D[] contacts;
	}

	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static bool Live(Component c) { return c != null && !c.pendingDestroy && c.gameObject.activeInHierarchy; }

		// Continuous detection: the move is cut into steps of about one unit, so the first collider
		// on the way is the first one touched.
		internal static void Step(float dt)
		{
			List<Collider2D> colliders = Player.Components().OfType<Collider2D>().Where(c => c.enabled).ToList();
			foreach (Rigidbody2D body in Player.Components().OfType<Rigidbody2D>().ToList())
			{
				int steps = System.Math.Max(1, (int)System.Math.Ceiling(((Vector3)body.velocity).magnitude * dt));
				for (int i = 0; i < steps && Live(body); i++)
				{
					body.transform.position = body.transform.position + (Vector3)(body.velocity * (dt / steps));
					Contacts(body, colliders);
				}
			}
			touching.RemoveWhere(p => p.Item1 == null || p.Item2 == null);
		}

		static void Contacts(Rigidbody2D body, List<Collider2D> colliders)
		{
			foreach (Collider2D mine in colliders.Where(c => c.gameObject == body.gameObject))
			{
				foreach (Collider2D other in colliders.Where(c => c.gameObject != body.gameObject))
				{
					if (!Live(mine) || !Live(other) || !Live(body)) continue;
					bool touches = Touches(mine, other, out Vector2 normal);
					if (!touches) touching.Remove((mine, other));
					else if (touching.Add((mine, other)))
					{
						Send(mine.gameObject, other, normal);
						Send(other.gameObject, mine, normal * -1);
					}
				}
			}
		}

		static void Send(GameObject to, Collider2D other, Vector2 normal)
		{
			var collision = new Collision2D { collider = other, gameObject = other.gameObject, contacts = new[] { new ContactPoint2D { normal = normal } } };
			foreach (MonoBehaviour b in to.components.OfType<MonoBehaviour>().ToList()) b.Send("OnCollisionEnter2D", collision);
		}

		// The normal points from the other collider towards this circle.
		static bool Touches(Collider2D mine, Collider2D other, out Vector2 normal)
		{
			normal = Vector2.zero;
			if (!(mine is CircleCollider2D circle)) return false;
			Vector3 centre = circle.transform.position;
			if (other is CircleCollider2D o)
			{
				Vector3 d = centre - o.transform.position;
				d.z = 0;
				normal = d.normalized;
				return d.magnitude < circle.radius + o.radius;
			}
			BoxCollider2D box = (BoxCollider2D)other;
			Vector3 b = box.transform.position;
			float hx = box.size.x / 2, hy = box.size.y / 2;
			Vector3 closest = new Vector3(System.Math.Clamp(centre.x, b.x - hx, b.x + hx), System.Math.Clamp(centre.y, b.y - hy, b.y + hy), 0);
			Vector3 gap = new Vector3(centre.x - closest.x, centre.y - closest.y, 0);
			if (gap.magnitude >= circle.radius) return false;
			// A centre inside the box is pushed out along the nearer side.
			if (gap.magnitude < 1e-4f) gap = System.Math.Abs(centre.x - b.x) / hx > System.Math.Abs(centre.y - b.y) / hy ? new Vector3(centre.x - b.x, 0, 0) : new Vector3(0, centre.y - b.y, 0);
			normal = gap.normalized;
			return true;
		}
	}
}
