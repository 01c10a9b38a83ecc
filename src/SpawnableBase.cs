using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Something a spawner puts into a zone, with a copy of the spawner's configuration.
	/// </summary>
	public class SpawnableBase : MonoBehaviour
	{
		protected Configuration configuration;
		protected Zone zone;

		protected virtual void OnSpawn()
		{

		}

		protected virtual void OnPostSpawn()
		{

		}

		public virtual void Despawn(bool wasDamaged)
		{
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
