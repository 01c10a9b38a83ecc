using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// A source of modulation, found by its id.
	/// </summary>
	public abstract class ModulationSourceBase : MonoBehaviour
	{
		public string id;
	}
}
