/*
 * Drives an armable bomb pickup whose state lives in the shared configuration: floatA is 1 while
 * armed and 0 while not, and floatB holds the remaining count. Using the bomb arms it and a Heal
 * disarms it. While armed, Update waits armDelay seconds, then lowers the count on music beats,
 * either every beat or every second beat, until it reaches zero and Explode runs. Sprites come
 * from three mesh arrays chosen once in OnSpawn by the spikes setting and indexed by the count.
 */
using DravaVia;
using Ondskan;
using UnityEngine;

namespace Uurnog {
	public class Bomb : PickupableBase {

        [Header("General")]
        public GameObject spikes;
        public GroundController groundController;

        [Header("Sprites")]
        public MeshFilter meshFilter;
        public Mesh[] inactiveSprites;
        public Mesh[] activeSprites;
        public Mesh[] dottedSprites;

        public Mesh[] spikedInactiveSprites;
        public Mesh[] spikedActiveSprites;
        public Mesh[] spikedDottedSprites;

        private Mesh[] inactiveSelected;
        private Mesh[] activeSelected;
        private Mesh[] dottedSelected;

        [Header("Sound")]
        public Bleep armSFX;
        public Bleep countdownSFX;
        private bool armSfxHasPlayed = false;
        private bool countdownFlipFlop;
        private bool beatFlipFlop = false;
        public float armDelay = 0.9f;

        [Header("Explosion")]
        public bool countdownEveryBeat;
        public Explosion explosionEffect;
        private float countdownToArmed;
        private bool hasExploded = false;

        private ModulationManager modulationManager;
        private BombModulationSource bombModulationSource; 
        private MusicPlayer musicPlayer;

        protected override void OnSpawn()
        {
            base.OnSpawn();

            // Spikes
            if (configuration.spikes)
            {
                spikes.SetActive(true);
            }

            // Color
            inactiveSelected = configuration.spikes ? spikedInactiveSprites : inactiveSprites;
            activeSelected = configuration.spikes ? spikedActiveSprites : activeSprites;
            dottedSelected = configuration.spikes ? spikedDottedSprites : dottedSprites;

            // Deps
            modulationManager = Octopus.GetManager<ModulationManager>();
            bombModulationSource = (BombModulationSource)modulationManager.GetSourceByID("Bomb");
            musicPlayer = Octopus.GetManager<MusicPlayer>();
            countdownToArmed = armDelay;
        }

        protected override void Update()
        {
            base.Update();

            // beatFlipFlop flips on every beat, armed or not, so an armed bomb swaps between its
            // dotted and plain active sprites each beat.
            if (musicPlayer.beat) beatFlipFlop = !beatFlipFlop;

            Mesh[] meshes = configuration.floatA == 1f ? (beatFlipFlop ? dottedSelected : activeSelected) : inactiveSelected;
            // The count is clamped to the last index and rounded up: with four meshes, a count of
            // 7 shows mesh 3, and a count of 2.5 also shows mesh 3.
            meshFilter.sharedMesh = meshes[Mathf.CeilToInt(Mathf.Min(configuration.floatB, meshes.Length - 1))];
            if (configuration.floatA == 1f)
            {
                // Between decrements the report adds half a step, so when counting every second
                // beat from 3 the reported values go 3.5, 3, 2.5, 2 as beats pass.
                bombModulationSource.ActiveCountdownReport(GetInstanceID(), configuration.floatB + ((countdownEveryBeat || countdownFlipFlop) ? 0f : 0.5f));
            }

            // The zero check runs before this frame's decrement, so the bomb explodes on the frame
            // after the count reaches 0.
            if (configuration.floatA == 1f && configuration.floatB == 0f)
            {
                Explode();
            }
            else if (configuration.floatA == 1f)
            {
                // The arm sound plays once per arming, scheduled at the music's beat DSP time.
                if (!armSfxHasPlayed) { bleepManager.AllocateAndPlay(armSFX, transform, 1f, musicPlayer.beatDspTime); armSfxHasPlayed = true; }
                countdownToArmed = Mathf.Max(countdownToArmed - Time.deltaTime, 0f);
                // Decrements start only after armDelay seconds have run out, and only on frames
                // where the music reports a beat.
                if (countdownToArmed == 0f && musicPlayer.beat)
                {
                    if (countdownFlipFlop || countdownEveryBeat)
                    {
                        configuration.floatB = Mathf.Max(configuration.floatB - 1, 0f);
                        // The countdown sound receives the new count as an int and is skipped for
                        // 0, because that value leads to the explosion on the next frame.
                        if (configuration.floatB != 0) { bleepManager.AllocateAndPlay(countdownSFX, (int)configuration.floatB, transform, 1f, musicPlayer.beatDspTime); }
                    }
                    countdownFlipFlop = !countdownFlipFlop;
                }
            }
        }

        private void Explode()
        {
            // Both the countdown and Rail damage call this, so the early return stops a second
            // notification, explosion and despawn.
            if (hasExploded) return;
            hasExploded = true;
            bombModulationSource.OnExplosion();
            Explosion.Create(explosionEffect, zone, transform.position, Color.white, null, this);
            Despawn(true);
        }

        protected override bool OnIsUsableByPlayer()
        {
            // Only an unarmed bomb can be used, so using it arms it but never disarms it.
            return configuration.floatA == 0f;
        }

        protected override void OnUse()
        {
            configuration.floatA = 1f;
            // Each arming waits out armDelay and plays the arm sound again, also after a Heal.
            countdownToArmed = armDelay;
            armSfxHasPlayed = false;
        }

        protected override void OnDamageCallback(DamageType damageType)
		{
            base.OnDamageCallback(damageType);

            if (damageType == DamageType.Heal)
            {
                // Disarming leaves floatB untouched, so re-arming resumes the count where it
                // stopped.
                configuration.floatA = 0f;
            }
		}

        protected override void OnDelayedDamageCallback(DamageType damageType)
		{
            base.OnDelayedDamageCallback(damageType);

            // Rail damage explodes the bomb whether it is armed or not.
            if (damageType == DamageType.Rail)
            {
                Explode();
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
