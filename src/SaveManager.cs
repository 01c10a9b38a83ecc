using System.IO;
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Writes ProgressManager's state to the progress file, once for all the requests of a frame.
	/// </summary>
	public class SaveManager : OctopusManagerBase
	{
		private int requestFrame = -1;
		private string reason;

		/// <summary>
		/// Saves on the next frame, or at once; the reason is logged unless quietly.
		/// </summary>
		public void SaveProgressDelayed(bool immediately, bool quietly, string reason)
		{
			this.reason = quietly ? null : reason;
			requestFrame = Time.frameCount;
			if (immediately)
			{
				Save();
			}
		}

		void Update()
		{
			if (requestFrame >= 0 && Time.frameCount > requestFrame)
			{
				Save();
			}
		}

		private void Save()
		{
			requestFrame = -1;
			File.WriteAllText(Octopus.GetManager<InitializationManager>().GetProgressPath(), JsonUtility.ToJson(Octopus.GetManager<ProgressManager>()));
			if (reason != null)
			{
				Debug.Log("Progress saved: " + reason);
			}
		}
	}
}
