/*
 * Damage is queued by type and stamped with the frame of the latest hit, then replayed in order by
 * Update once a later frame arrives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// A spawnable that takes damage: OnDamageCallback at once, OnDelayedDamageCallback on the next
	/// frame. Puff pushes its body away from where it came from.
	/// </summary>
	public class DestructableBase : SpawnableBase
	{
		public enum DamageType { Hurt, Heal, Puff, Rail, Blast, Zap }

		public new Rigidbody2D rigidbody2D;
		protected Color damageEffectColor = Color.white;

		private List<DamageType> delayedDamage = new List<DamageType>();
		private int damageFrame;

		public void ApplyDamage(Zone zone, DamageType damageType, Vector3 position, float force, DestructableBase source, HumanBase offender = null)
		{
			if (damageType == DamageType.Puff && rigidbody2D != null)
			{
				Vector2 away = (Vector2)transform.position - (Vector2)position;
				// Unit direction times force over mass: an offset of (3,4), force 10 and mass 2
				// add (3,4) to the velocity; the 0.001 floor keeps a zero offset from dividing by
				// zero.
				rigidbody2D.velocity += away / Mathf.Max(away.magnitude, 0.001f) * force / rigidbody2D.mass;
			}
			OnDamageCallback(damageType);
			delayedDamage.Add(damageType);
			damageFrame = Time.frameCount;
		}

		protected virtual void OnDamageCallback(DamageType damageType)
		{

		}

		protected virtual void OnDelayedDamageCallback(DamageType damageType)
		{

		}

		protected override void Update()
		{
			base.Update();

			// Each new hit restamps damageFrame, so the whole queue waits until a frame with no
			// new hit.
			if (delayedDamage.Count > 0 && Time.frameCount > damageFrame)
			{
				// Copying before clearing lets callbacks queue fresh damage for a later frame.
				DamageType[] damage = delayedDamage.ToArray();
				delayedDamage.Clear();
				foreach (DamageType damageType in damage)
				{
					OnDelayedDamageCallback(damageType);
				}
			}
		}
	}
}
