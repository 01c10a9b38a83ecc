using System;
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// The pause menu: its pages by MenuMode. Each page is initialized once; a change of mode
	/// closes the page shown and opens the new one, and blocks interaction for that frame.
	/// </summary>
	public class PlayMenuRoot : MonoBehaviour
	{
		public enum MenuMode { Closed, General, Controls, HumanKeyboard, DoggyKeyboard, HumanGamepad, DoggyGamepad }

		[Serializable]
		public class Page
		{
			public MenuMode mode;
			public PlayMenuBase menu;
		}

		public Page[] pages;
		public MenuMode currentMenu;

		[Header("Colours")]
		public Color selectedColor = Color.white;
		public Color unselectedColor = Color.grey;
		public Color disabledColor = new Color(0.3f, 0.3f, 0.3f);
		public Color parameterColor = Color.yellow;

		[Header("Sounds")]
		public Bleep leftBleep;
		public Bleep rightBleep;
		public Bleep verticalBleep;

		private BleepManager bleepManager;
		private SettingsManager settingsManager;
		private PlayerInputManagerDefault playerInputManager;
		private int blockedFrame = -1;

		void Awake()
		{
			bleepManager = Octopus.GetManager<BleepManager>();
			settingsManager = Octopus.GetManager<SettingsManager>();
			playerInputManager = Octopus.GetManager<PlayerInputManagerDefault>();
			foreach (Page page in pages)
			{
				page.menu.Initialize();
			}
		}

		public void ChangeMode(MenuMode mode)
		{
			GetPage(currentMenu)?.OnClose();
			currentMenu = mode;
			GetPage(mode)?.OnOpen();
			blockedFrame = Time.frameCount;
		}

		private PlayMenuBase GetPage(MenuMode mode)
		{
			return Array.Find(pages, p => p.mode == mode)?.menu;
		}

		public bool IsInteractionBlocked()
		{
			return Time.frameCount == blockedFrame;
		}

		/// <summary>
		/// Saves the settings and applies the controller assignment.
		/// </summary>
		public void OnSettingsChanged()
		{
			settingsManager.SaveSettings();
			playerInputManager.AssignControllers();
		}

		public void LeftBleep() { bleepManager.AllocateAndPlay(leftBleep, transform); }
		public void RightBleep() { bleepManager.AllocateAndPlay(rightBleep, transform); }
		public void VerticalBleep() { bleepManager.AllocateAndPlay(verticalBleep, transform); }
	}
}
