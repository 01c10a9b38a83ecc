using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Uurnog
{
	/// <summary>
	/// The registry of the scene's managers. Every manager can be found from any Awake; each
	/// manager's OnAwake runs once the whole scene has woken, before any Start or Update.
	/// </summary>
	public static class Octopus
	{
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		static void Register()
		{
			SceneManager.sceneLoaded += (scene, mode) =>
			{
				foreach (OctopusManagerBase manager in Object.FindObjectsOfType<OctopusManagerBase>(true))
				{
					manager.OnAwake();
				}
			};
		}

		public static T GetManager<T>() where T : OctopusManagerBase
		{
			return Object.FindObjectsOfType<OctopusManagerBase>(true).OfType<T>().FirstOrDefault();
		}

		public static bool HasManager<T>() where T : OctopusManagerBase
		{
			return GetManager<T>() != null;
		}
	}
}
