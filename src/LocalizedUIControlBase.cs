using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// A UI control drawn in the active language: it redraws when enabled and on RefreshAll, once
	/// localization has started.
	/// </summary>
	public abstract class LocalizedUIControlBase : MonoBehaviour
	{
		protected LocalizationManager localizationManager;

		void OnEnable()
		{
			Refresh();
		}

		public void Refresh()
		{
			localizationManager = Octopus.GetManager<LocalizationManager>();
			if (localizationManager.initialized)
			{
				OnRefresh();
			}
		}

		/// <summary>
		/// Redraws every localized control of the scene, hidden ones too.
		/// </summary>
		public static void RefreshAll()
		{
			foreach (LocalizedUIControlBase control in FindObjectsOfType<LocalizedUIControlBase>(true))
			{
				control.Refresh();
			}
		}

		protected abstract void OnRefresh();
	}
}
