namespace Uurnog
{
	/// <summary>
	/// Counts the shots.
	/// </summary>
	public class GunModulationSource : ModulationSourceBase
	{
		public int shots;

		public void OnShoot()
		{
			shots++;
		}
	}
}
