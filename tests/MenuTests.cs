/*
 * Drives the Controls page of the play menu through a Harness world, pressing keys with Run and
 * reading each row's rich-text label and colour. Every test starts with Settings.xml deleted and a
 * set joystick count, and Dispose clears both again. A device choice saved to the file, or a
 * joystick count set by one test, therefore does not carry into the next.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Uurnog;
using Xunit;

namespace Tests
{
	public class MenuTests : System.IDisposable
	{
		public void Dispose()
		{
			File.Delete(Path.Combine(Application.persistentDataPath, "Settings.xml"));
			Input.SetJoystickCount(0);
		}

		/// <summary>
		/// The label carries the row's current value inside colour tags, so the tests compare whole
		/// strings.
		/// </summary>
		static string Row(string name)
		{
			return Harness.Find<Text>(name).text;
		}

		static Harness OpenControls(int joysticks)
		{
			File.Delete(Path.Combine(Application.persistentDataPath, "Settings.xml"));
			Input.SetJoystickCount(joysticks);
			Harness world = new Harness("World");
			world.Run("open Controls");
			return world;
		}

		[Fact]
		public void ControlsPageAssignsDevices()
		{
			Harness world = OpenControls(0);
			Assert.Equal("Auto-assign  <color=#ffeb04ff>Auto</color>", Row("Auto-assign"));
			Assert.Equal(new Color(0.3f, 0.3f, 0.3f), Harness.Find<Text>("Human Device").color);

			// Return switches Auto-assign to Manual; the device rows then stop being greyed, and
			// the dog's gamepad shows as unassigned.
			world.Run("Return", "DownArrow", "", "DownArrow");
			Assert.Equal("Auto-assign  <color=#ffeb04ff>Manual</color>", Row("Auto-assign"));
			Assert.Equal("Dog  <color=#ffeb04ff>Gamepad <color=#ffffffff>(</color>Unassigned<color=#ffffffff>)</color></color>", Row("Doggy Device"));
			Assert.Equal(Color.white, Harness.Find<Text>("Doggy Device").color);

			// Run returns the log text of its steps; connecting one joystick fills the dog's open
			// gamepad slot with 1.
			Assert.Contains("Log: Joystick connected: Gamepad 1", world.Run("joysticks 1", ""));
			Assert.Equal("Dog  <color=#ffeb04ff>Gamepad <color=#ffffffff>(</color>1<color=#ffffffff>)</color></color>", Row("Doggy Device"));
			// Left steps back through Gamepad 1, Keyboard and Unassigned, then to value 2, which
			// is written to Settings.xml at once.
			world.Run("LeftArrow");
			Assert.Equal("Dog  <color=#ffeb04ff>Keyboard </color>", Row("Doggy Device"));
			world.Run("", "LeftArrow");
			Assert.Equal("Dog  <color=#ffeb04ff>Unassigned </color>", Row("Doggy Device"));
			world.Run("", "LeftArrow");
			Assert.Equal(2, Harness.Find<PlayerInputManagerDefault>().doggyController);
			Assert.Contains("<doggyController>2</doggyController>", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Settings.xml")));
			Assert.Equal(3, Harness.Find<ToneManager>().CountAllocatedVoices());

			// Escape hides the page and returns to the General menu; after reopening, the row
			// above Auto-assign also submits back to General.
			world.Run("", "Escape");
			Assert.False(Harness.Find<PlayMenuControls>().gameObject.activeSelf);
			Assert.Equal(PlayMenuRoot.MenuMode.General, Harness.Find<PlayMenuRoot>().currentMenu);
			world.Run("open Controls", "DownArrow", "", "UpArrow");
			Assert.Equal(Color.white, Harness.Find<Text>("Auto-assign").color);
			world.Run("", "UpArrow", "", "Return");
			Assert.Equal(PlayMenuRoot.MenuMode.General, Harness.Find<PlayMenuRoot>().currentMenu);
		}

		[Fact]
		public void CursorSkipsGreyedRowsAndSubmitOpensCustomization()
		{
			Harness world = OpenControls(0);
			world.Run("UpArrow", "", "DownArrow");
			Assert.Equal(Color.white, Harness.Find<Text>("Auto-assign").color);
			world.Run("", "DownArrow", "", "Return");
			Assert.Equal(PlayMenuRoot.MenuMode.HumanKeyboard, Harness.Find<PlayMenuRoot>().currentMenu);
		}

		[Fact]
		public void StoredGamepadBeyondTheCountStepsToTheKeyboard()
		{
			Harness world = OpenControls(2);
			world.Run("Return", "DownArrow", "", "RightArrow", "", "RightArrow", "", "RightArrow");
			Assert.Equal(0, Harness.Find<SettingsManager>().settings.humanController);
			world.Run("", "RightArrow", "", "RightArrow");
			Assert.Equal(2, Harness.Find<PlayerInputManagerDefault>().humanController);
			Assert.Contains("Warning: Joystick disconnected: Gamepad 2", world.Run("joysticks 0", ""));
			world.Run("RightArrow");
			Assert.Equal(1, Harness.Find<SettingsManager>().settings.humanController);
		}

		[Fact]
		public void DisconnectReassignsWhenAutoAssigning()
		{
			Harness world = OpenControls(1);
			// With auto-assign on and one joystick, the dog gets 2; when the joystick goes, it
			// falls back to 1 with no key press.
			Assert.Equal(2, Harness.Find<PlayerInputManagerDefault>().doggyController);
			world.Run("joysticks 0", "");
			Assert.Equal(1, Harness.Find<PlayerInputManagerDefault>().doggyController);
		}
	}
}
