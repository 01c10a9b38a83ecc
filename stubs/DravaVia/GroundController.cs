// Stand-in for the maker's DravaVia library: the ground controller of walking and lying bodies.
using UnityEngine;

namespace DravaVia
{
	/// <summary>
	/// Moves its body toward a target x velocity, or without one slows a grounded body to rest
	/// as ground friction does, tells whether a thin box under its collider overlaps a collider
	/// of the ground layers, and keeps a grounded body from sinking.
	/// </summary>
	public class GroundController : MonoBehaviour
	{
		public Rigidbody2D body;
		public Collider2D bodyCollider;
		public LayerMask groundLayers;
		public float acceleration = 60.0f;
		public float friction = 10.0f;
		public float probeDepth = 0.05f;

		private float? targetVelocity;

		public void SetTargetVelocity(Vector2 velocity)
		{
			targetVelocity = velocity.x;
		}

		public bool IsGrounded()
		{
			return Ground() != null;
		}

		private Collider2D Ground()
		{
			Bounds bounds = bodyCollider.bounds;
			Vector2 probe = new Vector2(bounds.center.x, bounds.min.y - probeDepth * 0.5f);
			foreach (Collider2D ground in Physics2D.OverlapBoxAll(probe, new Vector2(bounds.size.x * 0.9f, probeDepth), 0, groundLayers))
			{
				if (!ground.transform.IsChildOf(transform))
				{
					return ground;
				}
			}
			return null;
		}

		void FixedUpdate()
		{
			Collider2D ground = Ground();
			if (targetVelocity.HasValue)
			{
				body.velocity = new Vector2(Mathf.MoveTowards(body.velocity.x, targetVelocity.Value, acceleration * Time.deltaTime), body.velocity.y);
			}
			else if (ground != null)
			{
				body.velocity = new Vector2(Mathf.MoveTowards(body.velocity.x, 0, friction * Time.deltaTime), body.velocity.y);
			}

			if (ground != null && body.velocity.y <= 0)
			{
				body.velocity = new Vector2(body.velocity.x, 0);
				float sink = ground.bounds.max.y - bodyCollider.bounds.min.y;
				if (sink > 0)
				{
					body.position += new Vector2(0, sink);
				}
			}
		}
	}
}
