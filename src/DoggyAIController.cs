using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// The dog on its own: it walks toward the player who holds its leash, tail up, until it is
	/// within followDistance, and stands still otherwise.
	/// </summary>
	public class DoggyAIController : MonoBehaviour
	{
		public float followDistance = 1.5f;

		private Doggy doggy;

		public void Initialize()
		{
			doggy = GetComponent<Doggy>();
		}

		void Update()
		{
			Leash leash = doggy.GetAttachedLeash();
			bool walked = leash != null && leash.player != null;
			float distance = walked ? leash.player.transform.position.x - transform.position.x : 0;
			doggy.SetSpeed(Mathf.Abs(distance) > followDistance ? Mathf.Sign(distance) : 0);
			doggy.SetTailStatus(walked);
		}
	}
}
