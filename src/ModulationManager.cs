using System.Linq;

namespace Uurnog
{
	/// <summary>
	/// Holds the modulation sources, to which the game reports what happens.
	/// </summary>
	public class ModulationManager : OctopusManagerBase
	{
		public ModulationSourceBase GetSourceByID(string id)
		{
			return GetComponentsInChildren<ModulationSourceBase>(true).FirstOrDefault(s => s.id == id);
		}
	}
}
