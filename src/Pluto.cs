using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// The thruster craft. Its origin is where it spawned, which its thrust controller holds with
	/// the engines on; a spawner direction of -1 spawns it upside down.
	/// </summary>
	public class Pluto : SpawnableBase
	{
		public Vector2 origin;

		protected override void OnSpawn()
		{
			base.OnSpawn();

			origin = transform.position;
			if (configuration.direction < 0)
				GetComponent<Rigidbody2D>().rotation = 180.0f;
			GetComponent<PlutoThrustController>().SetEngineStatus(true);
		}
	}
}
