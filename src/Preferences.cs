namespace Uurnog
{
	/// <summary>
	/// A set of preferences, chosen by a PreferenceSelector.
	/// </summary>
	[System.Serializable]
	public class Preferences
	{
		public DebugFeedManager.DebugFeedPreferences debugFeedPreferences = new DebugFeedManager.DebugFeedPreferences();
	}
}
