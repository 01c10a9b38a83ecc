using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Loads the player's settings from Settings.xml (defaults where there is none), saves them,
	/// and applies them. It also starts localization in the stored language.
	/// </summary>
	public class SettingsManager : OctopusManagerBase
	{
		/// <summary>
		/// In the order of the launcher's display mode options.
		/// </summary>
		public enum WindowMode { Fullscreen, Borderless, Windowed }

		public class Settings
		{
			public int displayMode = (int)WindowMode.Windowed;
			public int width = 1280;
			public int height = 720;
			public int antialiasQuality;
			public int bloomQuality = 1;
			public int vsyncQuality = 1;
			public int controllerVibration = 1;
			public bool autoAssignControllers = true;
			public int humanController = 1;
			public int doggyController = 2;
			public SystemLanguage language = SystemLanguage.English;

			public void SetSystemLanguage(SystemLanguage systemLanguage)
			{
				language = systemLanguage;
			}
		}

		/// <summary>
		/// The anti-aliasing samples of each quality.
		/// </summary>
		public int[] antialiasSamples = { 0, 2, 4, 8 };

		public Settings settings;

		private InitializationManager initializationManager;
		private LocalizationManager localizationManager;

		public override void OnAwake()
		{
			initializationManager = Octopus.GetManager<InitializationManager>();
			localizationManager = Octopus.GetManager<LocalizationManager>();

			string path = initializationManager.GetSettingsPath();
			settings = new Settings();
			if (File.Exists(path))
			{
				using (StreamReader reader = new StreamReader(path))
				{
					settings = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(reader);
				}
			}

			localizationManager.Initialize();
			ApplyLanguage();
			LocalizedUIControlBase.RefreshAll();
		}

		public void SaveSettings()
		{
			using (StreamWriter writer = new StreamWriter(initializationManager.GetSettingsPath()))
			{
				new XmlSerializer(typeof(Settings)).Serialize(writer, settings);
			}
		}

		public void ApplyQualitySettings()
		{
			Screen.SetResolution(settings.width, settings.height, settings.displayMode != (int)WindowMode.Windowed);
			QualitySettings.antiAliasing = antialiasSamples[settings.antialiasQuality];
			QualitySettings.vSyncCount = settings.vsyncQuality;
		}

		/// <summary>
		/// The stored language where it is enabled, else English.
		/// </summary>
		public void ApplyLanguage()
		{
			localizationManager.SetLanguage(localizationManager.GetPreferedOrEnglish(settings.language));
		}
	}
}
