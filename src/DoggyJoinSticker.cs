using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// The join prompt above a dog that waits for player two. After the dog's joinWindow seconds
	/// without a join, it ends the wait with the timeout effect and goes.
	/// </summary>
	public class DoggyJoinSticker : MonoBehaviour
	{
		public float countdown;

		private Doggy doggy;

		public static DoggyJoinSticker Attach(Doggy doggy, Vector2 offset)
		{
			DoggyJoinSticker sticker = new GameObject("Join Sticker").AddComponent<DoggyJoinSticker>();
			sticker.transform.SetParent(doggy.transform, false);
			sticker.transform.localPosition = offset;
			sticker.doggy = doggy;
			sticker.countdown = doggy.joinWindow;
			return sticker;
		}

		void Update()
		{
			countdown -= Time.deltaTime;
			if (countdown <= 0)
			{
				doggy.SetPlayer2Mode(false, true);
				DetachAndDestroy();
			}
		}

		public void DetachAndDestroy()
		{
			transform.SetParent(null);
			Destroy(gameObject);
		}
	}
}
