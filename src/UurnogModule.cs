namespace Uurnog
{
	/// <summary>
	/// A module of the Uurnog's module tree. Its configuration's floatA numbers it from 1, and
	/// floatB is the number of the module it is a child of, 0 for none.
	/// </summary>
	public class UurnogModule : UurnogModuleBase
	{
		protected override void OnPostSpawn()
		{
			base.OnPostSpawn();

			foreach (UurnogModule module in zone.GetSpawnablesByType(typeof(UurnogModule)))
			{
				if (configuration.floatB != 0 && module.configuration.floatA == configuration.floatB)
					module.AddChildModule(this);
			}
		}
	}
}
