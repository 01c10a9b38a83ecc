/*
 * Each frame, shows the HUD root only when the F8 toggle is off, no mode change is underway, no
 * cutscene is playing and the camera is not in Free mode. The toggle is static, so it is shared by
 * all instances and kept across scene loads.
 */
using UnityEngine;
using DravaVia;

namespace Uurnog
{
	public class HUDManager : OctopusManagerBase
	{
		private ModeManager modeManager;
		private DebugFeedManager debugFeedManager;
		private FunctionInputManager functionInputManager;

		public GameObject hudRoot;
		public HeartsDisplay heartDisplay;
		public CoinDisplay coinDisplay;
		public BackpackDisplay backpackDisplay;
		public ItemGuideDisplay itemGuideDisplay;
		public StackDisplay stackDisplay;

		private static bool _hideHud;
		public static bool hideHud { get { return _hideHud; } set { _hideHud = value; } }

		public override void OnAwake()
        {
			modeManager = Octopus.GetManager<ModeManager>();
			debugFeedManager = Octopus.GetManager<DebugFeedManager>();
			functionInputManager = Octopus.GetManager<FunctionInputManager>();
		}
		void Update()
		{
			if(functionInputManager.PressedHideHUD())
			{
				hideHud = !hideHud;
				debugFeedManager.LogSpecial("Hide HUD: " + hideHud);
			}

			// A null or empty cutscene name counts as no cutscene.
			hudRoot.SetActive(!hideHud && !modeManager.IsChangingBetweenDifferentModes() && string.IsNullOrEmpty(modeManager.GetCutscene()) && modeManager.GetCameraMode() != ModeManager.CameraMode.Free);
		}
	}
}
