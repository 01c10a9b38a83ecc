using System;
using System.Linq;
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// The human's and the dog's controls on the devices the settings assign them: 0 unassigned,
	/// 1 the keyboard, 2 and up a gamepad (value - 2). With auto-assign on, the human gets the
	/// keyboard and the dog the first gamepad, or the keyboard when there is none.
	/// </summary>
	public class PlayerInputManagerDefault : OctopusManagerBase
	{
		public enum PlayerAction { Left, Right, Jump, Grab, Use, Backpack, Bark }

		/// <summary>
		/// Indexed by PlayerAction.
		/// </summary>
		public KeyCode[] humanKeys = { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.V, KeyCode.None };
		public KeyCode[] doggyKeys = { KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.S };
		public int[] gamepadButtons = { 4, 5, 0, 1, 2, 3, 1 };

		public int humanController;
		public int doggyController;

		public event Action onControllersReassigned;

		private SettingsManager settingsManager;
		private string[] joysticks = new string[0];

		public override void OnAwake()
		{
			settingsManager = Octopus.GetManager<SettingsManager>();
			joysticks = Input.GetJoystickNames();
			AssignControllers();
		}

		void Update()
		{
			string[] current = Input.GetJoystickNames();
			if (current.SequenceEqual(joysticks))
			{
				return;
			}

			foreach (string joystick in current.Except(joysticks))
			{
				Debug.Log("Joystick connected: " + joystick);
			}
			foreach (string joystick in joysticks.Except(current))
			{
				Debug.LogWarning("Joystick disconnected: " + joystick);
			}
			joysticks = current;

			AssignControllers();
			onControllersReassigned?.Invoke();
		}

		public void AssignControllers()
		{
			SettingsManager.Settings settings = settingsManager.settings;
			humanController = settings.autoAssignControllers ? 1 : settings.humanController;
			doggyController = settings.autoAssignControllers ? (GetCompatibleJoystickCount() > 0 ? 2 : 1) : settings.doggyController;
		}

		public int GetCompatibleJoystickCount()
		{
			return joysticks.Count(j => !string.IsNullOrEmpty(j));
		}

		public bool HumanHolding(PlayerAction action) { return Get(humanController, humanKeys, action, false); }
		public bool HumanPressed(PlayerAction action) { return Get(humanController, humanKeys, action, true); }
		public bool DoggyHolding(PlayerAction action) { return Get(doggyController, doggyKeys, action, false); }
		public bool DoggyPressed(PlayerAction action) { return Get(doggyController, doggyKeys, action, true); }

		/// <summary>
		/// An unassigned player, or a gamepad that is not connected, does nothing.
		/// </summary>
		private bool Get(int controller, KeyCode[] keys, PlayerAction action, bool pressed)
		{
			KeyCode key;
			if (controller == 1)
			{
				key = keys[(int)action];
			}
			else if (controller >= 2 && controller - 2 < GetCompatibleJoystickCount())
			{
				key = KeyCode.Joystick1Button0 + (controller - 2) * 10 + gamepadButtons[(int)action];
			}
			else
			{
				return false;
			}
			return pressed ? Input.GetKeyDown(key) : Input.GetKey(key);
		}
	}
}
