/*
 * Holds startup state and file locations: the initialization mode and the names and paths of the
 * level, progress and settings files. OnAwake marks the run as Developer when the active scene is
 * "World" and logs gameVersion to the debug feed. The level file resolves under the streaming
 * assets folder; progress and settings files resolve under the persistent data folder.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DravaVia;
using System.IO;

namespace Uurnog
{
	public class InitializationManager : OctopusManagerBase
	{
		private static string[] alphabet = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
		/// <summary>
		/// Not serialized, so it starts as None in every run and changes only in code.
		/// </summary>
		[System.NonSerialized]
		public InitializationMode initializationMode = InitializationMode.None;

		// Preferences
		public PreferenceSelector preferenceSelector;

		// Save game and level
		[SerializeField]
		private string levelFile = "Uurnog.uurnog";
		[SerializeField]
		private string progressFile = "Uurnog (File A).json";
		[SerializeField]
		private string settingsFile = "Settings.xml";
		public int selectedCharacter;
		public string gameVersion = "1.0.0";

		public VictoryMode victoryMode;

		public override void OnAwake()
		{
			if (SceneManager.GetActiveScene().name == "World")
			{
				initializationMode = InitializationMode.Developer;
			}
			if (!string.IsNullOrEmpty(gameVersion))
			{
				// Needs DebugFeedManager registered with Octopus when this runs.
				Octopus.GetManager<DebugFeedManager>().LogSpecial(gameVersion);
			}
		}

		public string AddWorldPath(string filename)
		{
			return Application.streamingAssetsPath + "/" + filename;
		}
		public string AddProgressPath(string filename)
		{
			return Application.persistentDataPath + "/" + filename;
		}
		public string GetLevelPath()
		{
			return AddWorldPath(levelFile);
		}
		public string GetProgressPath()
		{
			return AddProgressPath(progressFile);
		}
		public string GetSettingsPath()
		{
			return Application.persistentDataPath + "/" + settingsFile;
		}
		public void SetProgressPathFromLevelPath(int fileIndex)
		{
			// Example: level "Uurnog.uurnog" with fileIndex 1 gives "Uurnog (File B).json";
			// fileIndex must be 0 to 25.
			progressFile = Path.GetFileNameWithoutExtension(levelFile);
			progressFile = progressFile + " (File " + alphabet[fileIndex] + ").json";
		}

		public enum InitializationMode
		{
			Developer,
			NewGame,
			LoadGame,
			None
		}
		public enum VictoryMode
		{
			Off,
			On,
			Super
		}
	}
}
