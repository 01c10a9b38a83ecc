/*
 * Base for carryable objects: OnSpawn caches the bleep manager and every child collider, hidden
 * ones too, and freezes rotation unless EnableRotation allows it. The carrier field is set by
 * HumanBase.Carry and cleared by its Drop.
 */
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Something a human can carry, throw and use. A player's use goes through
	/// OnIsUsableByPlayer: OnUse where it allows it, else OnFailedPlayerUse.
	/// </summary>
	public abstract class PickupableBase : DestructableBase
	{
		protected BleepManager bleepManager;
		protected Collider2D[] collider2Ds;

		/// <summary>
		/// Null while free. Player's grab skips any pickupable whose carrier is set.
		/// </summary>
		internal HumanBase carrier;

		protected override void OnSpawn()
		{
			base.OnSpawn();

			bleepManager = Octopus.GetManager<BleepManager>();
			collider2Ds = GetComponentsInChildren<Collider2D>(true);
			rigidbody2D.freezeRotation = !EnableRotation();
		}

		protected HumanBase GetCarryingHuman()
		{
			return carrier;
		}

		protected bool IsCarried()
		{
			return carrier != null;
		}

		protected void Use()
		{
			OnUse();
		}

		public void PlayerUse(bool wasActiveDecision)
		{
			if (OnIsUsableByPlayer())
			{
				Use();
			}
			else
			{
				// wasActiveDecision is passed through unchanged; Player passes true when Use is
				// pressed.
				OnFailedPlayerUse(wasActiveDecision);
			}
		}

		protected abstract bool OnIsUsableByPlayer();

		protected abstract void OnUse();

		public virtual void OnFailedPlayerUse(bool wasActiveDecision)
		{

		}

		public virtual void OnPutIntoBackpack()
		{

		}

		public virtual bool EnableRotation()
		{
			return true;
		}

		public abstract bool IsGrounded();
	}
}
