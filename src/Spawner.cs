using Toolbox;
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// A place in a zone where a spawnable is spawned with this configuration.
	/// </summary>
	public class Spawner : MonoBehaviour
	{
		public Configuration configuration = new Configuration();

		/// <summary>
		/// The spawner's own configuration, or a copy of it.
		/// </summary>
		public Configuration GetConfiguration(bool copy)
		{
			return copy ? configuration.Copy() : configuration;
		}

		public Zone GetZone()
		{
			return transform.GetComponentInParentIncludingInactive<Zone>(false);
		}
	}
}
