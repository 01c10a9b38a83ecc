using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Ties a player, who then holds a leash, to a dog, and keeps the dog within its length of
	/// the player. Once the dog or the player lets go, it goes.
	/// </summary>
	public class Leash : MonoBehaviour
	{
		public float length = 3.0f;
		public Player player;
		public Doggy doggy;

		/// <summary>
		/// The dog only asks for untinted leashes.
		/// </summary>
		public static void Create(Leash prefab, Zone zone, Player player, Doggy doggy, bool tinted, Color tint)
		{
			Leash leash = Instantiate(prefab, zone.transform);
			leash.player = player;
			leash.doggy = doggy;
			player.leash = leash;
			doggy.AttachLeash(leash);
		}

		void FixedUpdate()
		{
			if (doggy == null || player == null)
			{
				Destroy(gameObject);
				return;
			}
			Vector2 offset = doggy.rigidbody2D.position - player.rigidbody2D.position;
			if (offset.magnitude > length)
			{
				doggy.rigidbody2D.position = player.rigidbody2D.position + offset * (length / offset.magnitude);
			}
		}
	}
}
