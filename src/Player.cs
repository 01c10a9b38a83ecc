using System.Collections.Generic;
using System.Linq;
using DravaVia;
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// The human on the human controls: moves, jumps, grabs the nearest pickupable in reach or
	/// throws the carried one, uses it, and once the backpack is unlocked stores it there or takes
	/// the last stored one out.
	/// </summary>
	public class Player : HumanBase
	{
		public GroundController groundController;
		public float speed = 5.0f;
		public float jumpSpeed = 7.0f;
		public float grabRadius = 1.5f;
		public Leash leash;

		private PlayerInputManagerDefault input;
		private ProgressManager progressManager;
		private LayerManager layerManager;
		private ItemGuideDisplay itemGuideDisplay;
		private List<PickupableBase> backpack = new List<PickupableBase>();

		protected override void OnSpawn()
		{
			base.OnSpawn();

			input = Octopus.GetManager<PlayerInputManagerDefault>();
			progressManager = Octopus.GetManager<ProgressManager>();
			layerManager = Octopus.GetManager<LayerManager>();
			itemGuideDisplay = Octopus.GetManager<HUDManager>().itemGuideDisplay;
		}

		/// <summary>
		/// The HUD's use hint follows what the player carries.
		/// </summary>
		public override void Carry(PickupableBase pickupable)
		{
			base.Carry(pickupable);
			itemGuideDisplay.RefreshUseText(true, pickupable.configuration);
		}

		protected override void Drop()
		{
			itemGuideDisplay.RefreshUseText(false, carried.configuration);
			base.Drop();
		}

		public bool IsLeashAttached()
		{
			return leash != null;
		}

		protected override void Update()
		{
			base.Update();

			// What went into the backpack is stored and switched off a frame later, once its own
			// Update has seen that it is no longer carried: an open book closes its page there.
			foreach (PickupableBase stored in backpack.Where(p => p.gameObject.activeSelf))
			{
				stored.OnPutIntoBackpack();
				stored.gameObject.SetActive(false);
			}

			int move = (input.HumanHolding(PlayerInputManagerDefault.PlayerAction.Right) ? 1 : 0) - (input.HumanHolding(PlayerInputManagerDefault.PlayerAction.Left) ? 1 : 0);
			if (move != 0)
			{
				facing = move;
			}
			groundController.SetTargetVelocity(new Vector2(move * speed, 0));

			if (input.HumanPressed(PlayerInputManagerDefault.PlayerAction.Jump) && groundController.IsGrounded())
			{
				rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, jumpSpeed);
			}

			if (input.HumanPressed(PlayerInputManagerDefault.PlayerAction.Grab))
			{
				if (carried != null)
				{
					Throw();
				}
				else
				{
					PickupableBase nearest = Physics2D.OverlapCircleAll(transform.position, grabRadius, layerManager.pickupables)
						.Select(c => c.GetComponentInParent<PickupableBase>())
						.Where(p => p != null && p.carrier == null)
						.OrderBy(p => Vector2.Distance(p.transform.position, transform.position))
						.FirstOrDefault();
					if (nearest != null)
					{
						Carry(nearest);
					}
				}
			}

			if (input.HumanPressed(PlayerInputManagerDefault.PlayerAction.Use) && carried != null)
			{
				carried.PlayerUse(true);
			}

			if (input.HumanPressed(PlayerInputManagerDefault.PlayerAction.Backpack) && progressManager.backpackUnlocked)
			{
				if (carried != null)
				{
					backpack.Add(carried);
					Drop();
				}
				else if (backpack.Count > 0)
				{
					PickupableBase taken = backpack[backpack.Count - 1];
					backpack.RemoveAt(backpack.Count - 1);
					taken.gameObject.SetActive(true);
					Carry(taken);
				}
			}
		}
	}
}
