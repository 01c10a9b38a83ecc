using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Play, build and music modes, switched with F1 to F3. A switch takes changeDuration seconds,
	/// during which IsChangingBetweenDifferentModes is true. Build mode uses the free camera.
	/// </summary>
	public class ModeManager : OctopusManagerBase
	{
		public enum Mode { Play, Build, Music }
		public enum CameraMode { Follow, Free }

		private FunctionInputManager functionInputManager;

		public Mode mode;
		public float changeDuration = 0.5f;
		public string cutscene;

		private float changeTimeLeft;

		public override void OnAwake()
		{
			functionInputManager = Octopus.GetManager<FunctionInputManager>();
		}

		void Update()
		{
			changeTimeLeft = Mathf.Max(changeTimeLeft - Time.deltaTime, 0.0f);

			if (functionInputManager.PressedPlayMode())
				SetMode(Mode.Play);
			if (functionInputManager.PressedBuildMode())
				SetMode(Mode.Build);
			if (functionInputManager.PressedMusicMode())
				SetMode(Mode.Music);
		}

		public void SetMode(Mode newMode)
		{
			if (newMode == mode)
				return;
			mode = newMode;
			changeTimeLeft = changeDuration;
		}

		public bool IsChangingBetweenDifferentModes()
		{
			return changeTimeLeft > 0.0f;
		}

		public string GetCutscene()
		{
			return cutscene;
		}

		public CameraMode GetCameraMode()
		{
			return mode == Mode.Build ? CameraMode.Free : CameraMode.Follow;
		}
	}
}
