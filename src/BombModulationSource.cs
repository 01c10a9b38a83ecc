using System.Collections.Generic;

namespace Uurnog
{
	/// <summary>
	/// Keeps each bomb's latest countdown and counts the explosions.
	/// </summary>
	public class BombModulationSource : ModulationSourceBase
	{
		public Dictionary<int, float> countdowns = new Dictionary<int, float>();
		public int explosions;

		public void ActiveCountdownReport(int instanceID, float count)
		{
			countdowns[instanceID] = count;
		}

		public void OnExplosion()
		{
			explosions++;
		}
	}
}
