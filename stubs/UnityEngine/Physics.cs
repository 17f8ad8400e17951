// Stand-in for the engine (UnityEngine): 2D physics. Nothing is simulated: bodies hold their state,
// the host reports contacts, and queries test the colliders' boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	/// <summary>A 2D collider; its box is centred on its object.</summary>
	public class Collider2D : Behaviour
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	/// <summary>A box collider: size and offset in the object's local space.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset = Vector2.zero;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
	}

	/// <summary>A 3D box collider (only switched on and off by the game).</summary>
	public class BoxCollider : Behaviour { }

	/// <summary>A body: velocity and spin change only by forces and by what is set.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float drag;
		public float mass = 1f;

		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }

		/// <summary>A force changes the velocity by force / mass over one physics step; an impulse at once.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (!isKinematic) velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
		}

		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (!isKinematic) angularVelocity += torque / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
		}
	}

	public struct JointMotor2D
	{
		public float motorSpeed { get; set; }
	}

	/// <summary>A wheel joint with its motor.</summary>
	public class WheelJoint2D : Behaviour
	{
		public bool useMotor;
		public JointMotor2D motor;
	}

	/// <summary>A collision that the host reports.</summary>
	public class Collision2D
	{
		public Collision2D(Collider2D other) { collider = other; }
		public Collider2D collider { get; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	/// <summary>Queries against the enabled colliders of active objects, by their boxes.</summary>
	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~4;
		public const int AllLayers = ~0;

		static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			return Host.Objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled);
		}

		/// <summary>The first box that the segment enters, by distance from its start.</summary>
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.MaxValue;
			foreach (Collider2D c in Colliders(layerMask))
			{
				float t = Enter(c.bounds, start, end);
				if (t < bestT) { bestT = t; best = new RaycastHit2D { collider = c }; }
			}
			return best;
		}

		/// <summary>A zero direction tests only the colliders under the point.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			float length = direction.magnitude;
			Vector2 end = length == 0 ? origin : origin + direction / length * Math.Min(distance, 1e6f);
			return Linecast(origin, end, layerMask);
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = AllLayers)
		{
			return Colliders(layerMask).Where(c =>
			{
				Bounds b = c.bounds;
				float dx = Math.Max(Math.Abs(point.x - b.center.x) - b.extents.x, 0), dy = Math.Max(Math.Abs(point.y - b.center.y) - b.extents.y, 0);
				return dx * dx + dy * dy <= radius * radius;
			}).ToArray();
		}

		// Where along start..end (0 to 1) the segment enters the box; MaxValue when it misses.
		static float Enter(Bounds b, Vector2 s, Vector2 e)
		{
			float t0 = 0, t1 = 1;
			float[] from = { s.x, s.y }, d = { e.x - s.x, e.y - s.y }, min = { b.min.x, b.min.y }, max = { b.max.x, b.max.y };
			for (int i = 0; i < 2; i++)
			{
				if (d[i] == 0) { if (from[i] < min[i] || from[i] > max[i]) return float.MaxValue; continue; }
				float a = (min[i] - from[i]) / d[i], z = (max[i] - from[i]) / d[i];
				t0 = Math.Max(t0, Math.Min(a, z));
				t1 = Math.Min(t1, Math.Max(a, z));
			}
			return t0 <= t1 ? t0 : float.MaxValue;
		}
	}
}
