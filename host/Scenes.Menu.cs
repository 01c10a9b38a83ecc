/*
 * Adds the general and player input managers and builds the pause menu root, whose only page is
 * the controls page mapped to MenuMode.Controls. Each row on that page is a Text with a
 * LocalizedText keyed under In-Game Menu. The three controller settings pair such a row with a
 * ControllerSettingMode. The controls page starts inactive until the menu changes mode.
 */
using UnityEngine;
using UnityEngine.UI;
using Uurnog;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The pause menu with its controls page, each row a localized label.
		/// </summary>
		static void PauseMenu(Transform managers)
		{
			Add<GeneralInputManagerBase>("GeneralInputManager", managers);
			Add<PlayerInputManagerDefault>("PlayerInputManager", managers);

			PlayMenuRoot root = Add<PlayMenuRoot>("PlayMenu");
			Bleep bleep = OneClipBleep("Menu", 0.1f);
			// One bleep serves left, right and vertical moves.
			root.leftBleep = root.rightBleep = root.verticalBleep = bleep;
			PlayMenuControls controls = Add<PlayMenuControls>("Controls", root);
			controls.gameObject.SetActive(false);
			controls.parenthesesColor = Color.white;
			controls.autoAssign = Setting(controls, "Auto-assign", PlayMenuControls.ControllerSettingMode.AutoAssign);
			controls.humanInputDevice = Setting(controls, "Human Device", PlayMenuControls.ControllerSettingMode.Player);
			controls.doggyInputDevice = Setting(controls, "Doggy Device", PlayMenuControls.ControllerSettingMode.Doggy);
			controls.humanKeyboardCustomization = Row(controls, "Human Keyboard").GetComponent<Text>();
			controls.doggyKeyboardCustomization = Row(controls, "Doggy Keyboard").GetComponent<Text>();
			controls.humanGamepadCustomization = Row(controls, "Human Gamepad").GetComponent<Text>();
			controls.doggyGamepadCustomization = Row(controls, "Doggy Gamepad").GetComponent<Text>();
			controls.back = Row(controls, "Back").GetComponent<Text>();
			root.pages = new[] { new PlayMenuRoot.Page { mode = PlayMenuRoot.MenuMode.Controls, menu = controls } };
		}

		static LocalizedText Row(Component page, string identifier)
		{
			LocalizedText row = Add<Text>(identifier, page).gameObject.AddComponent<LocalizedText>();
			// The key is built from the row's name, e.g. Back gives "{localized:In-Game
			// Menu/Back}", so renaming a row changes its key too.
			row.text = "{localized:In-Game Menu/" + identifier + "}";
			return row;
		}

		static PlayMenuControls.ControllerSetting Setting(Component page, string identifier, PlayMenuControls.ControllerSettingMode mode)
		{
			LocalizedText row = Row(page, identifier);
			// The setting holds both the plain Text and the LocalizedText of the same row.
			return new PlayMenuControls.ControllerSetting { controllerSettingMode = mode, text = row.GetComponent<Text>(), localizedText = row };
		}
	}
}
