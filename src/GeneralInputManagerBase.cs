using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// The menu controls: the arrow keys move, Return submits, Backspace cancels and Escape opens
	/// the menu, and the same buttons of any gamepad (see PlayerInputManagerDefault) do the same.
	/// </summary>
	public class GeneralInputManagerBase : OctopusManagerBase
	{
		public KeyCode submitKey = KeyCode.Return;
		public KeyCode cancelKey = KeyCode.Backspace;
		public KeyCode menuKey = KeyCode.Escape;

		public int submitButton = 0;
		public int cancelButton = 1;
		public int leftButton = 4;
		public int rightButton = 5;
		public int upButton = 6;
		public int downButton = 7;
		public int menuButton = 8;

		public bool PressedSubmit() { return Pressed(submitKey, submitButton); }
		public bool PressedCancel() { return Pressed(cancelKey, cancelButton); }
		public bool PressedMenu() { return Pressed(menuKey, menuButton); }
		public bool PressedLeft() { return Pressed(KeyCode.LeftArrow, leftButton); }
		public bool PressedRight() { return Pressed(KeyCode.RightArrow, rightButton); }
		public bool PressedUp() { return Pressed(KeyCode.UpArrow, upButton); }
		public bool PressedDown() { return Pressed(KeyCode.DownArrow, downButton); }

		private bool Pressed(KeyCode key, int button)
		{
			return Input.GetKeyDown(key) || Input.GetKeyDown(KeyCode.JoystickButton0 + button);
		}
	}
}
