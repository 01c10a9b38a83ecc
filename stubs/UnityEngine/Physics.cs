// Stand-in for Unity's 2D physics: bodies that integrate gravity, forces, torque and drag and
// move their transforms, constant forces, fixed joints, and box and circle colliders for overlap
// queries on layer masks. There is no collision response; in its place, a wheel (a body with a
// circle collider under another body) that touches the ground rolls that body along.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public sealed class PhysicsMaterial2D : Object
	{
	}

	public sealed class Rigidbody2D : Component
	{
		Vector2 force;
		float torque;
		float angle;

		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1;
		public float inertia = 1;
		public float gravityScale = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public bool freezeRotation;
		public PhysicsMaterial2D sharedMaterial;

		public Vector2 position { get { return transform.position; } set { transform.position = value; } }

		void Awake()
		{
			angle = transform.eulerAngles.z;
		}

		/// <summary>
		/// Degrees about z, not wrapped.
		/// </summary>
		public float rotation
		{
			get { return angle; }
			set { angle = value; transform.rotation = Quaternion.Euler(0, 0, value); }
		}

		public void AddForce(Vector2 force)
		{
			this.force += force;
		}

		public void AddTorque(float torque)
		{
			this.torque += torque;
		}

		public void AddForceAtPosition(Vector2 force, Vector2 position)
		{
			Vector2 arm = position - this.position;
			AddForce(force);
			AddTorque(arm.x * force.y - arm.y * force.x);
		}

		internal void Step(float dt)
		{
			ConstantForce2D constant = GetComponent<ConstantForce2D>();
			if (constant != null && constant.enabled)
			{
				AddForce(constant.force);
				AddTorque(constant.torque);
			}
			if (!isKinematic)
			{
				velocity = (velocity + (Physics2D.gravity * gravityScale + force / mass) * dt) * (1 / (1 + drag * dt));
				angularVelocity = freezeRotation ? 0 : (angularVelocity + torque / inertia * Mathf.Rad2Deg * dt) * (1 / (1 + angularDrag * dt));
			}
			force = Vector2.zero;
			torque = 0;
			position += velocity * dt;
			rotation += angularVelocity * dt;
		}
	}

	public sealed class ConstantForce2D : Behaviour
	{
		public Vector2 force;
		public float torque;
	}

	/// <summary>
	/// Holds its body at the offset and angle to the connected body that it had when joined.
	/// </summary>
	public sealed class FixedJoint2D : Behaviour
	{
		Rigidbody2D joined;
		Vector2 offset;
		float angle;

		public Rigidbody2D connectedBody;

		internal void Hold()
		{
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			if (connectedBody == null || body == null)
				return;
			Quaternion turn = Quaternion.Euler(0, 0, connectedBody.rotation);
			if (joined != connectedBody)
			{
				joined = connectedBody;
				offset = Quaternion.Inverse(turn) * (Vector3)(body.position - connectedBody.position);
				angle = body.rotation - connectedBody.rotation;
			}
			body.position = connectedBody.position + (Vector2)(turn * offset);
			body.rotation = connectedBody.rotation + angle;
			body.velocity = connectedBody.velocity;
			body.angularVelocity = connectedBody.angularVelocity;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;

		public abstract Bounds bounds { get; }

		/// <summary>
		/// Whether this collider overlaps a box (half size given) or, with a radius, a circle.
		/// </summary>
		internal abstract bool Overlaps(Vector2 center, Vector2 half, float radius);

		protected Vector2 worldCenter { get { return transform.TransformPoint(offset); } }

		protected static bool BoxOverlapsCircle(Vector2 box, Vector2 half, Vector2 circle, float radius)
		{
			float dx = Mathf.Max(Mathf.Abs(circle.x - box.x) - half.x, 0);
			float dy = Mathf.Max(Mathf.Abs(circle.y - box.y) - half.y, 0);
			return dx * dx + dy * dy <= radius * radius;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		Vector2 half { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) * 0.5f; } }

		public override Bounds bounds { get { return new Bounds(worldCenter, half * 2); } }

		internal override bool Overlaps(Vector2 center, Vector2 half, float radius)
		{
			if (radius > 0)
				return BoxOverlapsCircle(worldCenter, this.half, center, radius);
			return Mathf.Abs(center.x - worldCenter.x) <= half.x + this.half.x && Mathf.Abs(center.y - worldCenter.y) <= half.y + this.half.y;
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		float worldRadius { get { return radius * Mathf.Abs(transform.lossyScale.x); } }

		public override Bounds bounds { get { return new Bounds(worldCenter, Vector2.one * worldRadius * 2); } }

		internal override bool Overlaps(Vector2 center, Vector2 half, float radius)
		{
			if (radius > 0)
				return Vector2.Distance(center, worldCenter) <= radius + worldRadius;
			return BoxOverlapsCircle(center, half, worldCenter, worldRadius);
		}

		/// <summary>
		/// Stands in for a wheel's grip: a body with this collider, under another body, that
		/// touches a collider with no body rolls that body along at its rim speed without
		/// slipping, a counter-clockwise turn toward -x.
		/// </summary>
		internal void Roll()
		{
			Rigidbody2D wheel = GetComponent<Rigidbody2D>();
			Rigidbody2D vehicle = transform.parent == null ? null : transform.parent.GetComponentInParent<Rigidbody2D>();
			if (wheel != null && vehicle != null && Physics2D.OverlapCircleAll(worldCenter, worldRadius).Any(c => c.GetComponentInParent<Rigidbody2D>() == null))
				vehicle.velocity = new Vector2(-wheel.angularVelocity / Mathf.Rad2Deg * worldRadius, vehicle.velocity.y);
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);

		static IEnumerable<Collider2D> Query(Vector2 center, Vector2 half, float radius, int layerMask)
		{
			return Engine.SceneComponents(false).OfType<Collider2D>()
				.Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(center, half, radius));
		}

		/// <summary>
		/// Boxes are axis-aligned: the angle is not used.
		/// </summary>
		public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = -1)
		{
			return Query(point, size * 0.5f, 0, layerMask).ToArray();
		}

		public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask = -1)
		{
			Collider2D[] found = OverlapBoxAll(point, size, angle, layerMask);
			int count = Mathf.Max(0, System.Math.Min(found.Length, results.Length));
			System.Array.Copy(found, results, count);
			return count;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
		{
			return Query(point, Vector2.zero, radius, layerMask).ToArray();
		}

		internal static void Simulate(float dt)
		{
			List<Component> components = Engine.SceneComponents(false).ToList();
			foreach (CircleCollider2D wheel in components.OfType<CircleCollider2D>().Where(c => c.enabled))
				wheel.Roll();
			foreach (Rigidbody2D body in components.OfType<Rigidbody2D>())
				body.Step(dt);
			foreach (FixedJoint2D joint in components.OfType<FixedJoint2D>().Where(j => j.enabled))
				joint.Hold();
		}
	}

	public sealed class ParticleSystem : Component
	{
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public Color startColor { get { return system.color; } set { system.color = value; } }
		}

		Color color = Color.white;

		public bool isPlaying { get; private set; }
		public MainModule main { get { return new MainModule(this); } }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
