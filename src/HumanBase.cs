using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// A human: carries one pickupable at a time at its carry point, throws it, and counts the
	/// coins given to it, up to maxCoins.
	/// </summary>
	public class HumanBase : DestructableBase
	{
		public Transform carryPoint;
		public Vector2 throwVelocity = new Vector2(4.0f, 4.0f);
		public int numberOfCoins;
		public int maxCoins = 99;
		public int facing = 1;

		protected PickupableBase carried;

		public virtual void Carry(PickupableBase pickupable)
		{
			carried = pickupable;
			pickupable.carrier = this;
		}

		protected virtual void Drop()
		{
			carried.carrier = null;
			carried = null;
		}

		/// <summary>
		/// Throws the carried pickupable ahead, with the human's own velocity added.
		/// </summary>
		public void Throw()
		{
			if (carried == null)
				return;
			PickupableBase thrown = carried;
			Drop();
			thrown.rigidbody2D.velocity = rigidbody2D.velocity + new Vector2(throwVelocity.x * facing, throwVelocity.y);
		}

		public void GiveCoins(int amount)
		{
			numberOfCoins = System.Math.Min(numberOfCoins + amount, maxCoins);
		}

		protected override void FixedUpdate()
		{
			base.FixedUpdate();

			if (carried != null)
			{
				carried.rigidbody2D.position = carryPoint.position;
				carried.rigidbody2D.velocity = rigidbody2D.velocity;
			}
		}
	}
}
