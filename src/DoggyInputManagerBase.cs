namespace Uurnog
{
	/// <summary>
	/// The dog's controls, read through PlayerInputManagerDefault on the device the settings
	/// assign the dog.
	/// </summary>
	public class DoggyInputManagerBase : OctopusManagerBase
	{
		private PlayerInputManagerDefault input;

		public override void OnAwake()
		{
			input = Octopus.GetManager<PlayerInputManagerDefault>();
		}

		public bool PressedJump()
		{
			return input.DoggyPressed(PlayerInputManagerDefault.PlayerAction.Jump);
		}

		public bool PressedBark()
		{
			return input.DoggyPressed(PlayerInputManagerDefault.PlayerAction.Bark);
		}

		/// <summary>
		/// -1 left, 1 right, 0 for neither or both.
		/// </summary>
		public float GetHorizontal()
		{
			return (input.DoggyHolding(PlayerInputManagerDefault.PlayerAction.Right) ? 1 : 0) - (input.DoggyHolding(PlayerInputManagerDefault.PlayerAction.Left) ? 1 : 0);
		}
	}
}
