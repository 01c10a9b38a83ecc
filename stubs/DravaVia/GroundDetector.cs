// Stand-in for the maker's DravaVia library: the ground detector that lets a body ride on players.
using UnityEngine;

namespace DravaVia
{
	/// <summary>
	/// With playerVelocityContribution on, a body whose bottom meets the top of a collider of the
	/// player layers stands on it and moves with that player's body.
	/// </summary>
	public class GroundDetector : MonoBehaviour
	{
		public Rigidbody2D body;
		public Collider2D bodyCollider;
		public LayerMask playerLayers;
		public float probeDepth = 0.3f;
		public bool playerVelocityContribution;

		void FixedUpdate()
		{
			if (!playerVelocityContribution)
			{
				return;
			}
			Bounds bounds = bodyCollider.bounds;
			foreach (Collider2D player in Physics2D.OverlapBoxAll(new Vector2(bounds.center.x, bounds.min.y), new Vector2(bounds.size.x * 0.9f, probeDepth), 0, playerLayers))
			{
				Rigidbody2D ground = player.GetComponentInParent<Rigidbody2D>();
				float top = player.bounds.max.y;
				if (top <= bounds.min.y + probeDepth * 0.5f && body.velocity.y <= ground.velocity.y)
				{
					body.position += new Vector2(ground.velocity.x * Time.deltaTime, top - bounds.min.y);
					body.velocity = new Vector2(body.velocity.x, ground.velocity.y);
					return;
				}
			}
		}
	}
}
