/*
 * Checks the launcher's settings screen and the localization tables: which resolution, display
 * mode and language options are filled and selected, what reaches Settings.xml, how localized
 * dropdowns redraw on a language swap, and how a tab-separated spreadsheet of meta rows,
 * categories and language columns is parsed. Tests that touch Settings.xml delete it at the end so
 * the next launcher starts without it.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Uurnog;
using Xunit;

namespace Tests
{
	public class LocalizationTests
	{
		static string SettingsPath()
		{
			return Path.Combine(Application.persistentDataPath, "Settings.xml");
		}

		static string[] Options(string dropdown)
		{
			return Harness.Find<Dropdown>(dropdown).options.Select(o => o.text).ToArray();
		}

		[Fact]
		public void LauncherFillsStoresAndLaunches()
		{
			// Without a stored settings file the launcher warns, picks 1280 X 720 and writes it
			// back at once.
			File.Delete(SettingsPath());
			Harness launcher = new Harness("Launcher");
			Assert.Contains("Warning: Required command lines missing! Using fallback.", launcher.Run(""));
			Assert.Equal(new[] { "800 X 600", "1024 X 768", "1280 X 720", "1366 X 768", "1600 X 900" }, Options("Resolution"));
			Assert.Equal("1280 X 720", Harness.Find<Text>("Resolution Label").text);
			Assert.Contains("<width>1280</width>", File.ReadAllText(SettingsPath()));
			Text deutsch = Harness.Find<Text>("Language Item 0 Name");
			Assert.Equal(("DEUTSCH", "Plain Serif", 24), (deutsch.text, deutsch.font.name, deutsch.fontSize));
			Assert.Equal("English", Harness.Find<Text>("Language Item 1 Name").text);
			Assert.Equal(("English", "Plain Sans"), (Harness.Find<Text>("Language Label").text, Harness.Find<Text>("Language Label").font.name));

			int frame = Time.frameCount;
			// An unknown key is reported and no frame is run for it.
			Assert.Equal("Unknown command or key: Right\n", launcher.Run("hold Right 3"));
			Assert.Equal(frame, Time.frameCount);

			// Display mode 0 is set first; afterwards the resolution list ends at 1920 X 1080, and
			// index 5 picks that size at full screen.
			launcher.Run("select Display Mode 0", "select Resolution 5", "select Language 0");
			Assert.Equal("DEUTSCH", Harness.Find<Text>("Language Label").text);
			Assert.Equal("1920 X 1080", Options("Resolution").Last());
			Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
			Assert.Equal(new[] { "VOLLBILD", "RANDLOS", "FENSTER" }, Options("Display Mode"));
			Assert.Equal(new[] { "AUS", "GERING", "GROSS" }, Options("Bloom"));

			Assert.Equal("Loading scene Main Menu\n", launcher.Run("click Launch"));
			Assert.Contains("<language>German</language>", File.ReadAllText(SettingsPath()));
			File.Delete(SettingsPath());
		}

		[Fact]
		public void StoredSizeNoLongerListedFallsToTheLast()
		{
			// A stored size missing from the list falls to the last entry, and the display mode
			// shows Windowed.
			File.WriteAllText(SettingsPath(), "<Settings><width>1000</width><height>1000</height><language>Danish</language></Settings>");
			new Harness("Launcher").Run("");
			Assert.Equal("1600 X 900", Harness.Find<Text>("Resolution Label").text);
			Assert.Equal("Windowed", Harness.Find<Text>("Display Mode Label").text);
			File.Delete(SettingsPath());
		}

		[Fact]
		public void QuickSwapRedrawsEveryControl()
		{
			File.Delete(SettingsPath());
			Harness world = new Harness("World");
			Dropdown dropdown = Scenes_Dropdown("Launcher/Off", "Launcher/High", "Launcher");
			// A key with no part after the slash shows the parse error text.
			Assert.Equal(new[] { "Off", "High", "[Parse Error]" }, dropdown.options.Select(o => o.text));
			world.Run("F9");
			Assert.Equal(new[] { "AUS", "GROSS", "[Parse Error]" }, dropdown.options.Select(o => o.text));
			Assert.EndsWith("Quick swapping language to German</color>", Harness.Find<Text>("FeedText").text);
		}

		static Dropdown Scenes_Dropdown(params string[] keys)
		{
			Dropdown dropdown = Host.Scenes.Add<Dropdown>("Test Dropdown");
			dropdown.captionText = dropdown.gameObject.AddComponent<Text>();
			LocalizedDropdown localized = dropdown.gameObject.AddComponent<LocalizedDropdown>();
			localized.label = localized.templateLabel = dropdown.captionText;
			localized.options = keys;
			localized.enabled = false;
			// Turning the component off and on after its fields are set lets it fill the dropdown
			// from these keys.
			localized.enabled = true;
			return dropdown;
		}

		[Fact]
		public void SpreadsheetParsesMetaRowsCategoriesAndDisabledLanguages()
		{
			new Harness("World");
			LocalizationManager localization = Host.Scenes.Add<LocalizationManager>("Test Localization");
			localization.fonts = new System.Collections.Generic.List<Font>();
			localization.spreadsheet = new TextAsset { text = string.Join("\n",
				"Meta: Content Type\tLanguage\tComment\tLanguage\tLanguage",
				"Meta: System Language\tEnglish\t\tSwedish\tDanish\t",
				"Meta: Size Multiplier\t1\t\t1.5\t1\tnotes",
				"Meta: Language Name\tEnglish\t\tSvenska\tDansk",
				"Meta: Enabled\tTRUE\t\tTRUE\tFALSE",
				"Meta: Unknown\tx\t\tx\tx",
				"\tignored",
				"Category: Menus\t",
				"Yes\tYes\tnote\t\tJa",
				"Category: Items\t",
				"Yes\tYeah\t\tJa\tJa") };
			CultureInfo culture = CultureInfo.CurrentCulture;
			// Parsing under German number format checks that 1.5 is read alike whatever the
			// current culture; the culture is restored right after.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			localization.Initialize();
			CultureInfo.CurrentCulture = culture;

			// Without the enabled filter Dansk is listed too; both lists come sorted, not in
			// column order.
			Assert.Equal(new[] { "Dansk", "English", "Svenska" }, localization.GetLanguageList(false).Select(l => l.name));
			Assert.Equal(new[] { "English", "Svenska" }, localization.GetLanguageList(true).Select(l => l.name));
			// Danish is disabled, so English is returned in its place.
			Assert.Equal(SystemLanguage.English, localization.GetPreferedOrEnglish(SystemLanguage.Danish));

			localization.SetLanguage(SystemLanguage.Swedish);
			Assert.True(localization.TryGetText("Menus", "Yes", out string blank, false));
			// Swedish's cell in the Menus row is empty, which still counts as found.
			Assert.Equal("", blank);
			Assert.Equal(1.5f, localization.GetSizeMultiplier(false));
			Assert.True(localization.TryGetText("Items", "Yes", out string yes, true));
			// With true the English column's text comes back even though Swedish is set; the
			// Comment column is skipped.
			Assert.Equal("Yeah", yes);
			Assert.False(localization.TryGetText("Menus", "No", out _, false));
			Assert.Equal((1, 2), (localization.GetLanguageIndex(true), localization.GetLanguageIndex(false)));
			Assert.Equal(SystemLanguage.English, localization.GetLanguageByOffset(1, true));
			Assert.Equal(SystemLanguage.Danish, localization.GetLanguageByOffset(1, false));
			// Offsets wrap: among all three, Swedish is at 2, so 1 wraps to Dansk at 0 and -4
			// gives -2, which wraps to English at 1; among enabled ones, 1 from index 1 wraps to
			// English at 0.
			Assert.Equal(SystemLanguage.English, localization.GetLanguageByOffset(-4, false));
		}
	}
}
