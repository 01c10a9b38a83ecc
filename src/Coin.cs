/*
 * Makes a coin pickup that collects itself. Once something carries it, Update calls Use, which
 * gives the variation's value to the carrier. When nothing carries it, the value goes to the
 * Player singleton instead. Use then plays a pickup effect and despawns the coin. The variation
 * chosen by configuration.variation sets the mesh, value and colours, and a Player at maxCoins
 * leaves the coin uncollected.
 */
using DravaVia;
using System;
using UnityEngine;

namespace Uurnog {

	public class Coin : PickupableBase {

        [Header("General")]
        public GroundController groundController;
        public MeshFilter meshFilter;

        [Header("Variations")]
        public Variation[] variations;
        private Variation variation;

        [Header("Pick Up")]
        public Explosion pickupEffect;

        [Serializable]
        public class Variation {
            public Mesh sprite;
            public int value;
            public Color color;
        }

        private SingletonManager singletonManager;
        private HUDManager hudManager;

        protected override void OnSpawn() {
            base.OnSpawn();

            variation = variations[configuration.variation];
            meshFilter.sharedMesh = variation.sprite;
            // The variation colour also tints the damage effects handled by the base class.
            damageEffectColor = variation.color;

            singletonManager = Octopus.GetManager<SingletonManager>();
            hudManager = Octopus.GetManager<HUDManager>();
        }

        protected override bool OnIsUsableByPlayer() {
            Player player = GetCarryingHuman() as Player;
            if (player == null) return false;
            // A player holding maxCoins coins can't collect more.
            return player.numberOfCoins != player.maxCoins;
        }

        protected override void Update()
        {
            base.Update();

            // A carried coin is used on the very next frame. Carriers that aren't a Player always
            // take it, and a Player takes it only below maxCoins.
            if (IsCarried())
            {
				Player player = GetCarryingHuman() as Player;
				if (player == null) {
					Use();
				}
				else if (player.numberOfCoins != player.maxCoins) {
					Use();
				}
			}
        }

		protected override void OnUse() {
            HumanBase human = GetCarryingHuman();
            // A carrier gets the coins whatever its type. If there is neither a carrier nor a
            // Player singleton, the value goes to no one, yet the effect still plays and the coin
            // still despawns.
            if (human != null)
            {
                human.GiveCoins(variation.value);
            }
            else
            {
                Player player = singletonManager.GetSingleton<Player>(true);
                if (player != null)
                {
                    player.GiveCoins(variation.value);
                }
            }
            Explosion.Create(pickupEffect, zone, transform.position, variation.color);
            // wasDamaged is false because collection is not damage.
            Despawn(false);
        }

        public override void OnFailedPlayerUse(bool wasActiveDecision) {
			base.OnFailedPlayerUse(wasActiveDecision);

            // Only a failed use the player chose to make flashes the HUD coin spark; other
            // failures get just the base handling.
            if (wasActiveDecision) {
                hudManager.coinDisplay.TriggerFailedUseSpark();
            }
		}

        #region Collision Handling
        public override bool IsGrounded()
        {
            return groundController.IsGrounded();
        }
        #endregion
    }
}
