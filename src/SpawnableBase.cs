using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Something a spawner puts into a zone, with a copy of the spawner's configuration.
	/// </summary>
	public class SpawnableBase : MonoBehaviour
	{
		protected internal Configuration configuration;
		protected Zone zone;

		/// <summary>
		/// Joins the zone with its configuration; SpawnManager then calls OnSpawn.
		/// </summary>
		internal void Spawn(Zone zone, Configuration configuration)
		{
			this.zone = zone;
			this.configuration = configuration;
			zone.spawnables.Add(this);
			OnSpawn();
		}

		internal void PostSpawn()
		{
			OnPostSpawn();
		}

		protected virtual void OnSpawn()
		{

		}

		protected virtual void OnPostSpawn()
		{

		}

		/// <summary>
		/// Leaves the zone and goes.
		/// </summary>
		public virtual void Despawn(bool wasDamaged)
		{
			zone.spawnables.Remove(this);
			Destroy(gameObject);
		}

		protected virtual void OnEnable()
		{

		}

		protected virtual void Update()
		{

		}

		protected virtual void FixedUpdate()
		{

		}
	}
}
