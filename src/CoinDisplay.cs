using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// The HUD's coin count; it sparks when a coin can't be taken.
	/// </summary>
	public class CoinDisplay : MonoBehaviour
	{
		public ParticleSystem failedUseSpark;

		public void TriggerFailedUseSpark()
		{
			failedUseSpark.Play();
		}
	}
}
