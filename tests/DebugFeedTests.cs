/*
 * Checks the World scene's on-screen debug feed: the color of each log type, the F10 and F11
 * developer keys, preference filters, expiry, the item cap and the stop after an exception, plus
 * the progress file path.
 */
using UnityEngine;
using UnityEngine.UI;
using Uurnog;
using Xunit;

namespace Tests
{
	public class DebugFeedTests
	{
		static string Feed()
		{
			return Harness.Find<Text>("FeedText").text;
		}

		[Fact]
		public void FeedShowsVersionLogsAndHumansUntilTheyExpire()
		{
			Harness world = new Harness("World");
			// A fresh scene's feed holds just the version line in green.
			Assert.Equal("<color=#00ff00ff>1.0.0</color>", Feed());

			Assert.Contains("Log: {0:Zone A} {3:Zone A} ", world.Run("F10"));
			Assert.EndsWith("<color=#ffffffff>{0:Zone A} {3:Zone A} </color>", Feed());
			Debug.LogWarning("careful");
			Assert.EndsWith("<color=#ffeb04ff>careful</color>", Feed());

			string before = Harness.Find<Text>("FpsInfo").text;
			world.Run("");
			Assert.Contains("16.7 ms (60 fps)", Harness.Find<Text>("FpsInfo").text);
			Assert.NotEqual(before, Harness.Find<Text>("FpsInfo").text);

			// 362 more frames clear every entry, the version line included.
			world.Run("wait 362");
			Assert.Equal("", Feed());
		}

		[Fact]
		public void HideLogsHidesPlainLogsOnly()
		{
			Harness world = new Harness("World");
			world.Run("F11");
			Debug.Log("plain");
			Debug.LogError("bad");
			// The plain log sent while hidden stays out after the second F11, but the error stays
			// in, followed by the toggle's own note.
			world.Run("", "F11");
			Assert.DoesNotContain("plain", Feed());
			Assert.Contains("<color=#ff0000ff>bad</color>", Feed());
			Assert.EndsWith("Hide Logs: False</color>", Feed());
		}

		[Fact]
		public void FunctionKeysDoNothingOutsideDeveloperMode()
		{
			Harness launcher = new Harness("Launcher");
			Assert.DoesNotContain("Log:", launcher.Run("F10", "", "F11", "", "F8"));
			Assert.DoesNotContain("Hide Logs", Feed());
			Debug.Log("plain");
			Assert.DoesNotContain("plain", Feed());
		}

		[Fact]
		public void PreferencesFilterTypes()
		{
			new Harness("World");
			DebugFeedManager.DebugFeedPreferences preferences = Harness.Find<PreferenceSelector>().preferences.debugFeedPreferences;
			preferences.warnings = false;
			preferences.logs = DebugFeedManager.DebugFeedPreferences.LogMode.Off;
			Debug.LogWarning("careful");
			Debug.Log("plain");
			Debug.LogWarning("Joystick disconnected: pad");
			preferences.logs = DebugFeedManager.DebugFeedPreferences.LogMode.On;
			// With warnings and logs off, neither the two lines above nor the first joystick
			// warning appear; this same warning shows once logs are on, in the white of a plain
			// log.
			Debug.LogWarning("Joystick disconnected: pad");
			Assert.Equal("<color=#00ff00ff>1.0.0</color>\n<color=#ffffffff>Joystick disconnected: pad</color>", Feed());
		}

		[Fact]
		public void ExceptionStopsTheFeed()
		{
			new Harness("World");
			Debug.LogException(new System.InvalidOperationException("boom"));
			Debug.Log("after");
			string[] lines = Feed().Split('\n');
			Assert.Equal("<color=#ff0000ff>Exception - InvalidOperationException: boom</color>", lines[1]);
			// The log sent after the exception is not shown; the disable notice stays last.
			Assert.Equal("<color=#ff0000ff>An error occurred! Logging disabled.</color>", lines[lines.Length - 1]);
		}

		[Fact]
		public void FeedKeepsTheNewestMaxItems()
		{
			new Harness("World");
			Harness.Find<DebugFeedManager>().maxItems = 2;
			Debug.Log("one");
			Debug.Log("two");
			Debug.Log("three");
			// The version line is pushed out too: only the two newest entries remain.
			Assert.Equal("<color=#ffffffff>two</color>\n<color=#ffffffff>three</color>", Feed());
		}

		[Fact]
		public void ProgressFileIsNamedAfterTheSlot()
		{
			new Harness("World");
			InitializationManager initialization = Harness.Find<InitializationManager>();
			Assert.EndsWith("/PersistentData/Uurnog (File A).json", initialization.GetProgressPath());
			// Slot 1 maps to File B, as slot 0 maps to File A.
			initialization.SetProgressPathFromLevelPath(1);
			Assert.EndsWith("/PersistentData/Uurnog (File B).json", initialization.GetProgressPath());
		}
	}
}
