using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Finds the scene's one instance of a type.
	/// </summary>
	public class SingletonManager : OctopusManagerBase
	{
		/// <summary>
		/// The instance, or null where there is none.
		/// </summary>
		public T GetSingleton<T>(bool includeInactive) where T : Object
		{
			return FindObjectOfType<T>(includeInactive);
		}
	}
}
