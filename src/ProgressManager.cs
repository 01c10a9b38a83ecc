using System.IO;
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// The player's progress, read back from the progress file.
	/// </summary>
	public class ProgressManager : OctopusManagerBase
	{
		public bool backpackUnlocked;

		public override void OnAwake()
		{
			string path = Octopus.GetManager<InitializationManager>().GetProgressPath();
			if (File.Exists(path))
			{
				JsonUtility.FromJsonOverwrite(File.ReadAllText(path), this);
			}
		}
	}
}
