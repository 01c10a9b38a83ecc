using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Hands out the preferences set in the inspector.
	/// </summary>
	public class PreferenceSelector : MonoBehaviour
	{
		public Preferences preferences = new Preferences();

		public Preferences GetPreferences()
		{
			return preferences;
		}
	}
}
