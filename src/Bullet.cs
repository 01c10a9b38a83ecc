using System.Linq;
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// A shot pointing along its muzzle velocity and flying with its own. Passing the colliders
	/// it ignores, its carrier and the immune spawnable, it damages the first destructable it
	/// reaches and goes, or goes after its lifetime.
	/// </summary>
	public class Bullet : MonoBehaviour
	{
		public DestructableBase.DamageType damageType = DestructableBase.DamageType.Hurt;
		public float radius = 0.1f;
		public float lifetime = 2.0f;

		private Collider2D[] ignoreColliders;
		private HumanBase carrier;
		private Zone zone;
		private Vector2 velocity;
		private float force;
		private DestructableBase immune;
		private HumanBase offender;
		private LayerMask destructAreas;

		public static void Create(Bullet prefab, Collider2D[] ignoreColliders, HumanBase carrier, Zone zone, Vector3 position, Vector2 velocity, Vector2 baseVelocity, float force, DestructableBase immune, HumanBase offender)
		{
			Bullet bullet = Instantiate(prefab, position, Quaternion.Euler(0, 0, Mathf.Atan2(baseVelocity.y, baseVelocity.x) * Mathf.Rad2Deg), zone.transform);
			bullet.ignoreColliders = ignoreColliders;
			bullet.carrier = carrier;
			bullet.zone = zone;
			bullet.velocity = velocity;
			bullet.force = force;
			bullet.immune = immune;
			bullet.offender = offender;
			bullet.destructAreas = Octopus.GetManager<LayerManager>().destructAreas;
		}

		void FixedUpdate()
		{
			transform.position += (Vector3)(velocity * Time.deltaTime);
			DestructableBase hit = Physics2D.OverlapCircleAll(transform.position, radius, destructAreas).Except(ignoreColliders)
				.Select(c => c.GetComponent<DestructArea>().destructable).FirstOrDefault(d => d != immune && d != carrier);
			if (hit != null)
			{
				hit.ApplyDamage(zone, damageType, transform.position, force, null, offender);
			}
			lifetime -= Time.deltaTime;
			if (hit != null || lifetime <= 0)
			{
				Destroy(gameObject);
			}
		}
	}
}
