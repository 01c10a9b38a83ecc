/*
 * Runs the launcher screen: it checks the command line, fills the settings dropdowns from
 * SettingsManager's settings, applies quality settings and writes choices back when a dropdown
 * changes. OnChangeSetting does nothing until Initialize finishes, because initialized is set only
 * on Initialize's last line. The resolution choices are rebuilt whenever the display mode changes,
 * since windowed mode hides sizes too close to the screen's own. OnLaunch saves the settings and
 * loads the main menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DravaVia;

namespace Uurnog
{
	public class LaunchManager : OctopusManagerBase
	{
		private bool initialized = false;

		private LocalizationManager localizationManager;
		private SettingsManager settingsManager;
		private SettingsManager.Settings settings;

		public Dropdown resolution;

		public int fallbackWidth = 700;
		public int fallbackHeight = 500;

		/// <summary>
		/// Parallel lists: entry i of the strings labels entry i of the resolutions, and both match
		/// the dropdown's option indices.
		/// </summary>
		private List<Resolution> uniqueResolutions = new List<Resolution>();
		private List<string> uniqueResolutionStrings = new List<string>();

		public int windowedMargin = 100;

		public Dropdown displayMode;
		public Dropdown antialiasing;
		public Dropdown bloom;
		public Dropdown vsync;
		public Dropdown controllerVibration;

		public Dropdown language;

        public override void OnAwake()
        {
			
		}
		void Start()
		{
			Initialize();
			// Redraws the controls that show the dropdowns' new values, as OnChangeSetting does.
			LocalizedUIControlBase.RefreshAll();
		}
		public void Initialize()
        {
			localizationManager = Octopus.GetManager<LocalizationManager>();
			settingsManager = Octopus.GetManager<SettingsManager>();
			settings = settingsManager.settings;


			// If the launcher was not started with explicit screen arguments, or was started in fullscreen, fall back to a small window.
			string[] clArgs = Environment.GetCommandLineArgs();
			bool clScreenFullScreen = false;
			bool clScreenWidth = false;
			bool clScreenHeight = false;
			if (clArgs != null)
			{
				// Only the presence of each flag is checked, not the values that follow it.
				for (int i = 0; i < clArgs.Length; ++i)
				{
					if (clArgs[i].Trim() == "-screen-fullscreen")
						clScreenFullScreen = true;
					if (clArgs[i].Trim() == "-screen-width")
						clScreenWidth = true;
					if (clArgs[i].Trim() == "-screen-height")
						clScreenHeight = true;
				}
				if (!clScreenFullScreen || !clScreenWidth || !clScreenHeight)
				{
					Debug.LogWarning("Required command lines missing! Using fallback.");
					Screen.SetResolution(fallbackWidth, fallbackHeight, false);
				}
                else if (Screen.fullScreen == true)
				{
					Debug.LogWarning("Launcher started in fullscreen! Using fallback.");
					Screen.SetResolution(fallbackWidth, fallbackHeight, false);
				}
			}

			displayMode.value = settings.displayMode;

			PopulateResolutionList();
			// May replace settings.width and settings.height with the chosen entry, which the save
			// below then stores.
			SelectBestResolution(settings.width, settings.height);

			settingsManager.SaveSettings();

			List<LocalizationManager.Language> localizationList = localizationManager.GetLanguageList(true);
			for (int i = 0; i < localizationList.Count; ++i)
			{
				// Options follow the order of GetLanguageList(true), so a dropdown index picks the
				// same list entry in OnChangeSetting; the labels are just index numbers.
				language.options.Add(new Dropdown.OptionData(i.ToString()));
			}

			language.value = localizationManager.GetLanguageIndex(true);
			language.RefreshShownValue();

			antialiasing.value = settings.antialiasQuality;
			bloom.value = settings.bloomQuality;
			vsync.value = settings.vsyncQuality;
			controllerVibration.value = settings.controllerVibration;

			settingsManager.ApplyQualitySettings();

			initialized = true;
		}
		private void PopulateResolutionList()
        {
			Resolution[] resolutions = Screen.resolutions;
			uniqueResolutions.Clear();
			uniqueResolutionStrings.Clear();
			for (int i = 0; i < resolutions.Length; ++i)
			{
				// Sizes are compared by width and height only, so of entries differing in other
				// fields only the first is kept.
				if (uniqueResolutions.FindIndex(r => r.width == resolutions[i].width && r.height == resolutions[i].height) == -1)
				{
					if (settings.displayMode == (int)SettingsManager.WindowMode.Windowed)
					{
						// Example: on a 1920x1080 screen with margin 100, windowed mode drops any
						// width above 1820 or height above 980, so 1600x900 stays and 1920x1080
						// goes.
						if (resolutions[i].width > Screen.currentResolution.width - windowedMargin)
							continue;
						if (resolutions[i].height > Screen.currentResolution.height - windowedMargin)
							continue;
					}
					uniqueResolutions.Add(resolutions[i]);
					uniqueResolutionStrings.Add(resolutions[i].width + " X " + resolutions[i].height);
				}
			}

			resolution.ClearOptions();
            resolution.AddOptions(uniqueResolutionStrings);
        }
		private void SelectBestResolution(int targetWidth, int targetHeight)
        {
			// Picks the exact width and height match; if none exists the last entry is chosen,
			// because each non-matching pass sets index to the last position.
			int index = 0;
			for (int i = 0; i < uniqueResolutions.Count; ++i)
			{
				if(targetWidth == uniqueResolutions[i].width)
                {
					if (targetHeight == uniqueResolutions[i].height)
					{
						index = i;
						break;
					}
				}
				index = uniqueResolutions.Count - 1;
			}
			resolution.value = index;
			settings.width = uniqueResolutions[index].width;
			settings.height = uniqueResolutions[index].height;
		}

		/// <summary>
		/// Set while OnChangeSetting runs, so dropdown changes made inside it do not run it again.
		/// </summary>
		private bool blockOnChangeSettings;
		public void OnChangeSetting()
		{
			if (!initialized || blockOnChangeSettings)
				return;
			blockOnChangeSettings = true;

			// Read before the list is rebuilt, since rebuilding can shift indices; an out-of-range
			// value gives 0 by 0, which matches nothing and so selects the last entry.
			int width = resolution.value < uniqueResolutions.Count ? uniqueResolutions[resolution.value].width : 0;
			int height = resolution.value < uniqueResolutions.Count ? uniqueResolutions[resolution.value].height : 0;
			settings.displayMode = displayMode.value;

			PopulateResolutionList();
			SelectBestResolution(width, height);

			settings.antialiasQuality = antialiasing.value;
			settings.bloomQuality = bloom.value;
			settings.vsyncQuality = vsync.value;
			settings.controllerVibration = controllerVibration.value;

			settingsManager.ApplyQualitySettings();

			settings.SetSystemLanguage(localizationManager.GetLanguageList(true)[language.value].systemLanguage);
			settingsManager.ApplyLanguage();
			LocalizedUIControlBase.RefreshAll();

			blockOnChangeSettings = false;
		}
		public void OnLaunch()
        {
			settingsManager.SaveSettings();
			SceneManager.LoadScene("Main Menu");
		}
	}
}
