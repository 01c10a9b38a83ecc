using System.Collections.Generic;
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// An effect that goes after its lifetime. With a blast radius, it deals Blast damage to the
	/// destructables in reach, sparing the one that caused it.
	/// </summary>
	public class Explosion : MonoBehaviour
	{
		public ParticleSystem particles;
		public float blastRadius;
		public float force = 10.0f;
		public float lifetime = 1.0f;

		public static Explosion Create(Explosion prefab, Zone zone, Vector3 position, Color color, Transform parent = null, DestructableBase source = null)
		{
			Explosion explosion = Instantiate(prefab, position, Quaternion.identity, parent);
			ParticleSystem.MainModule main = explosion.particles.main;
			main.startColor = color;
			explosion.particles.Play();

			if (explosion.blastRadius > 0)
			{
				HashSet<DestructableBase> hit = new HashSet<DestructableBase>();
				foreach (Collider2D area in Physics2D.OverlapCircleAll(position, explosion.blastRadius, Octopus.GetManager<LayerManager>().destructAreas))
				{
					DestructableBase destructable = area.GetComponent<DestructArea>().destructable;
					if (destructable != source && hit.Add(destructable))
					{
						destructable.ApplyDamage(zone, DestructableBase.DamageType.Blast, position, explosion.force, source);
					}
				}
			}
			return explosion;
		}

		void Update()
		{
			lifetime -= Time.deltaTime;
			if (lifetime <= 0)
			{
				Destroy(gameObject);
			}
		}
	}
}
