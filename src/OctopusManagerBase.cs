using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Base of the scene's managers, which Octopus finds and starts.
	/// </summary>
	public abstract class OctopusManagerBase : MonoBehaviour
	{
		public virtual void OnAwake()
		{

		}
	}
}
