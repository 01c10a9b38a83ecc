/*
 * Runs a readable book pickup that a carrying Player opens and closes through BookManager. A
 * static field shared by all books tracks which one is open. Update shows the unlock particle
 * effect while this variation can still unlock the backpack. It also closes the book once its
 * carrier stops being a Player, and Despawn closes it too. Opening an unlocking variation while
 * the backpack is still locked sets the progress flag and requests a delayed save.
 */
using DravaVia;
using UnityEngine;

namespace Uurnog {
	public class Book : PickupableBase
	{
        /// <summary>
        /// Shared by every book: opening another book reassigns it, and only the book stored here
        /// closes itself in Update or Despawn.
        /// </summary>
        private static Book openBook;

        private BookManager bookManager;
        private SaveManager saveManager;
        private ProgressManager progressManager;

        [Header("Settings")]
        public GroundController groundController;
        public ParticleSystem unlockEffect;
        public MeshFilter meshFilter;
        public Bleep openBleep;
        public Bleep closeBleep;
        public Bleep unlockBackpackSparkle;

        [Header("Variations")]
        public Variation[] variations;
        private Variation variation;

        [System.Serializable]
        public class Variation
        {
            public bool unlocksBackpack;
            public Mesh sprite;
        }

        protected override void OnSpawn()
        {
            base.OnSpawn();

            // The variation is an index, so it must fall within the variations array.
            variation = variations[configuration.variation];
            meshFilter.sharedMesh = variation.sprite;
            
            bookManager = Octopus.GetManager<BookManager>();
            saveManager = Octopus.GetManager<SaveManager>();
            progressManager = Octopus.GetManager<ProgressManager>();
        }

        protected override bool OnIsUsableByPlayer()
        {
            return true;
        }

        protected override void Update()
        {
            base.Update();

            bool wantsToUnlockEffect = false;
            // The effect follows the flag each frame. It plays while the backpack is locked and
            // stops as soon as any book sets backpackUnlocked.
            if (variation.unlocksBackpack && !progressManager.backpackUnlocked)
            {
                wantsToUnlockEffect = true;
            }
            if (!unlockEffect.isPlaying && wantsToUnlockEffect)
            {
                unlockEffect.Play();
            }
            if (unlockEffect.isPlaying && !wantsToUnlockEffect)
            {
                unlockEffect.Stop();
            }

            if (openBook == this)
            {
                HumanBase human = GetCarryingHuman();
                // The exact-type test means dropping the book closes it, and so does a carrier
                // whose type merely derives from Player.
                if (human == null || human.GetType() != typeof(Player))
                {
                    bookManager.CloseBook();
                    openBook = null;
                }
            }
        }

        protected override void OnUse()
        {
            HumanBase human = GetCarryingHuman();
            // The same exact-type rule as Update applies, so any other carrier's use does nothing.
            if (human == null || human.GetType() != typeof(Player)) { return; }

            if (openBook != this)
            {
                // The flag is set before the save is requested, so the sparkle and save happen
                // only on the first opening after which the backpack is unlocked.
                if (variation.unlocksBackpack && !progressManager.backpackUnlocked)
                {
                    bleepManager.AllocateAndPlay(unlockBackpackSparkle, transform);
                    progressManager.backpackUnlocked = true;
                    saveManager.SaveProgressDelayed(false, false, "Backpack unlocked.");
                }
                bleepManager.AllocateAndPlay(openBleep, transform);
                bookManager.OpenBook(configuration.variation, this, configuration.stringA);
                openBook = this;
            }
            else
            {
                // Using the open book again closes it, so one use toggles between the two states.
                bleepManager.AllocateAndPlay(closeBleep, transform);
                bookManager.CloseBook();
                openBook = null;
            }
        }

        public override void Despawn(bool wasDamaged)
        {
            // Closing before base.Despawn keeps the static field from pointing at a despawned
            // book.
            if (openBook == this)
            {
                bookManager.CloseBook();
                openBook = null;
            }
            base.Despawn(wasDamaged);
        }

        #region Collision Handling
        public override bool IsGrounded()
        {
            return groundController.IsGrounded();
        }
        #endregion
    }
}
