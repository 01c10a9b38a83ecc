using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Player two: the dog controls move, jump and bark the dog.
	/// </summary>
	public class DoggyPlayerController : MonoBehaviour
	{
		private Doggy doggy;
		private DoggyInputManagerBase input;

		public void Initialize()
		{
			doggy = GetComponent<Doggy>();
			input = Octopus.GetManager<DoggyInputManagerBase>();
		}

		void Update()
		{
			doggy.SetSpeed(input.GetHorizontal());
			if (input.PressedJump())
			{
				doggy.Jump();
			}
			if (input.PressedBark())
			{
				doggy.Bark(Doggy.BarkType.Bark);
			}
		}
	}
}
