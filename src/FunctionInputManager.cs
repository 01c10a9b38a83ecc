/*
 * Maps function keys and Shift+D to named queries that other managers poll each frame. Most checks
 * return false unless the initialization mode is Developer, while F4, F5, the F6 save-folder check
 * and Shift+D answer in any mode. Pressed methods are true only on the frame the key goes down,
 * Holding methods on every frame it stays down, and Released methods on the frame it comes up.
 * OnAwake must have run before any gated query, since those read the cached InitializationManager.
 */
using UnityEngine;
using DravaVia;

namespace Uurnog
{
	public class FunctionInputManager : OctopusManagerBase
	{
		private InitializationManager initializationManager;

		public override void OnAwake()
        {
			initializationManager = Octopus.GetManager<InitializationManager>();
		}
		public bool PressedPlayMode()
		{
			if (initializationManager.initializationMode != InitializationManager.InitializationMode.Developer)
				return false;
			return Input.GetKeyDown(KeyCode.F1);
		}
		public bool PressedBuildMode()
		{
			if (initializationManager.initializationMode != InitializationManager.InitializationMode.Developer)
				return false;
			return Input.GetKeyDown(KeyCode.F2);
		}
		public bool PressedMusicMode()
		{
			if (initializationManager.initializationMode != InitializationManager.InitializationMode.Developer)
				return false;
			return Input.GetKeyDown(KeyCode.F3);
		}
		/// <summary>
		/// Not gated, so these color-vision keys work outside Developer mode as well.
		/// </summary>
		public bool PressedDeuteranope()
		{
			return Input.GetKeyDown(KeyCode.F4);
		}
		public bool HoldingDeuteranope()
		{
			return Input.GetKey(KeyCode.F4);
		}
		public bool PressedProtanope()
        {
			return Input.GetKeyDown(KeyCode.F5);
		}
		public bool HoldingProtanope()
        {
			return Input.GetKey(KeyCode.F5);
		}

		public bool PressedBackgroundCheck()
		{
			if (initializationManager.initializationMode != InitializationManager.InitializationMode.Developer)
				return false;
			return Input.GetKeyDown(KeyCode.F6);
		}
		public bool ReleasedBackgroundCheck()
		{
			if (initializationManager.initializationMode != InitializationManager.InitializationMode.Developer)
				return false;
			return Input.GetKeyUp(KeyCode.F6);
		}
		/// <summary>
		/// Shares F6 with the background check but has no mode gate, so in Developer mode one F6
		/// press makes both PressedBackgroundCheck and this return true.
		/// </summary>
		public bool PressedRevealSaveFolder()
        {
			return Input.GetKeyDown(KeyCode.F6);
		}

		public bool PressedScreenShot()
		{
			if (initializationManager.initializationMode != InitializationManager.InitializationMode.Developer)
				return false;
			return Input.GetKeyDown(KeyCode.F7);
		}
		public bool ReleasedScreenShot()
		{
			if (initializationManager.initializationMode != InitializationManager.InitializationMode.Developer)
				return false;
			return Input.GetKeyUp(KeyCode.F7);
		}

		public bool PressedHideHUD()
		{
			if (initializationManager.initializationMode != InitializationManager.InitializationMode.Developer)
				return false;
			return Input.GetKeyDown(KeyCode.F8);
		}
		public bool PressedQuickSwapLanguage()
		{
			if (initializationManager.initializationMode != InitializationManager.InitializationMode.Developer)
				return false;
			return Input.GetKeyDown(KeyCode.F9);
		}
		public bool PressedListHumans()
        {
			if (initializationManager.initializationMode != InitializationManager.InitializationMode.Developer)
				return false;
			return Input.GetKeyDown(KeyCode.F10);
		}
		public bool PressedHideLogs()
        {
			if (initializationManager.initializationMode != InitializationManager.InitializationMode.Developer)
				return false;
			return Input.GetKeyDown(KeyCode.F11);
		}
		/// <summary>
		/// True on the frame D goes down while either Shift key is held; no mode gate applies.
		/// </summary>
		public bool PressedDevevloperMode()
		{
			return (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && Input.GetKeyDown(KeyCode.D);
		}
	}
}
