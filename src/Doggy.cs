/*
 * Controls a dog pickup that DoggyAIController steers until a second player joins, after which
 * DoggyPlayerController steers it. When a Player uses the dog, it creates a Leash and a join
 * sticker. While that sticker exists, a jump press from DoggyInputManagerBase joins player two.
 * SetPlayer2Mode swaps controllers, ground controllers and physics material as one set, and
 * FixedUpdate switches back to AI once the leash or its player is gone. SetSpeed, Jump, Bark and
 * SetTailStatus are the public inputs, and Update picks the mesh from the carried, moving,
 * grounded and bark state.
 */
using DravaVia;
using UnityEngine;

namespace Uurnog {
	public class Doggy : PickupableBase
	{

        private SpawnManager spawnManager;
        private LayerManager layerManager;
        private GunModulationSource gunModulationSource;
        private ItemGuideDisplay itemGuideDisplay;

        [Header("2 Player Mode")]
        public Bleep leashSFX;
        public float joinWindow = 9f;
        public Explosion joinExplosion;
        public Explosion timeoutExplosion;

        private DoggyInputManagerBase doggyInputManager;
        private DoggyAIController doggyAIController;
        private DoggyPlayerController doggyPlayerController;
        /// <summary>
        /// True while a second player controls the dog through the leash; only SetPlayer2Mode
        /// changes it.
        /// </summary>
        public bool player2joined { get; private set; }
        private DoggyJoinSticker doggyJoinSticker;
        public Vector2 stickerOffset = Vector2.up;


        [Header("Visuals")]
        public MeshFilter meshFilter;
        private EyeAnimator eyeAnimator;
        private CycleAnimator cycleAnimator;
        private bool tailUp;

        [Header("Movement & Leash")]
        public Bleep footstepSFX;
        public Bleep jumpSFX;

        /// <summary>
        /// Number of physics steps after leaving the ground during which a Generous ground test
        /// still passes; FixedUpdate refills the countdown while grounded.
        /// </summary>
        public int groundedExtraFrames = 4;
        private int groundedExtraCountdown;

        public GroundDetector groundDetector;
        public GroundController regularGroundController;
        public GroundController leashedGroundController;
        private GroundController groundController {
            // SetPlayer2Mode enables exactly one of the two controllers, so this returns the
            // regular one in AI mode and the leashed one after player two joins.
            get { return regularGroundController.enabled ? regularGroundController : leashedGroundController; }
        }

        public PhysicsMaterial2D regularPhysicsMaterial;
        public PhysicsMaterial2D leashedPhysicsMaterial;
        public Collider2D mainCollider;

        /// <summary>
        /// Last run-cycle frame that played a footstep, so each new frame plays one step.
        /// </summary>
        private int lastRunFrame = 0;

        public Transform leashAttachPoint;
        private Leash attachedLeash;
        private float speed;

        [Header("Bark")]
        public Bleep whineSFX;
        public Bleep ruffSFX;
        public Bleep barkSFX;
        public float barkDuration = 0.4f;
        /// <summary>
        /// The buffer holds four colliders, so one bark reaches at most four destruct areas and
        /// further overlaps are dropped.
        /// </summary>
        private Collider2D[] barkColliders = new Collider2D[4];
        private BarkType barkType;
        public ParticleSystem barkParticleSystem;
        public float barkParticleSystemAngle = -40f;
        /// <summary>
        /// Seconds left in the current bark; a nonzero value blocks new barks and selects the bark
        /// face in Update.
        /// </summary>
        private float barkCountdown;

        public Transform gunPoint;
        public float bulletSpeed = 15f;
        public float inheritVelocity = 0.6f;

        [Header("General")]
        public Variation[] variations;
        private Variation variation;

        [System.Serializable]
        public class Variation {
            [Header("Animation")]
            public Mesh standing;
            public Mesh closingEyes;

            public Mesh standingTailUp;
            public Mesh closingEyesTailUp;

            public Mesh[] runCycle;
            public Mesh[] runBarkCycleA;
            public Mesh[] runBarkCycleB;

            public Mesh jump;
            public Mesh fall;

            public Mesh[] barkAnimation;
            public Mesh[] jumpBarkAnimation;
            public Mesh[] fallBarkAnimation;

            public Color barkColor;

            public Bullet bullet;

            [Header("Effects")]
            public Color damageEffectColor;

            [Header("Movement")]
            public float walkSpeed = 8f;
            public float jumpStrength = 14f;

            [Header("Bark")]
            public Vector2 barkArea = new Vector2(2.5f, 2f);
            public DestructableBase.DamageType barkDamageType = DestructableBase.DamageType.Hurt;
            public bool playerDamageImmunity = true;
            public float puffForce = 8f;

            [Header("Shoot")]
            public bool bulletImmunity = true;
        }

        public enum GroundTestMode {
            Generous, Precise
        }

        public enum BarkType {
            Whine, Ruff, Bark
        }

        protected override void OnSpawn()
        {
            base.OnSpawn();

            spawnManager = Octopus.GetManager<SpawnManager>();
            layerManager = Octopus.GetManager<LayerManager>();
            itemGuideDisplay = Octopus.GetManager<HUDManager>().itemGuideDisplay;

            doggyAIController = GetComponent<DoggyAIController>();
            doggyPlayerController = GetComponent<DoggyPlayerController>();
            doggyInputManager = Octopus.GetManager<DoggyInputManagerBase>();
            eyeAnimator = GetComponent<EyeAnimator>();
            cycleAnimator = GetComponent<CycleAnimator>();

            variation = variations[configuration.variation];

            damageEffectColor = variation.damageEffectColor;

            var main = barkParticleSystem.main;
            main.startColor = variation.barkColor;

            gunModulationSource = (GunModulationSource)Octopus.GetManager<ModulationManager>().GetSourceByID("Gun");

            SetPlayer2Mode(false, false);

            doggyAIController.Initialize();
            doggyPlayerController.Initialize();
        }

        protected override void Update()
        {
            base.Update();

            // This is recomputed every frame from the leash, so a leash without a player reads as
            // not walked even after AttachLeash has set 1.
            configuration.floatA = (attachedLeash != null) && (attachedLeash.player != null) ? 1 : 0; // Is being walked
            
            // Joining destroys the sticker first, so this branch runs once per leash. A carried
            // dog is thrown so it can move on its own.
            if (IsWaitingForPlayer2() && doggyInputManager.PressedJump()) {

                doggyJoinSticker.DetachAndDestroy();
                if (IsCarried()) {
                    GetCarryingHuman().Throw();
                }

                SetPlayer2Mode(true, true);
            }

            // Orientation
            meshFilter.transform.localScale = new Vector3(configuration.direction, 1, 1);

            // Animation
            int frame = cycleAnimator.GetFrame();
            bool carried = IsCarried();
            bool moving = speed != 0f;
            bool grounded = IsGrounded(GroundTestMode.Precise);
            int barkExpression = -1;
            if (barkCountdown != 0f) {
                if (barkType == BarkType.Bark) {
                    // Bark alternates mouth frames over its duration: with barkDuration 0.4, a
                    // countdown of 0.35 gives round(1.75) = 2, so frame 0; 0.25 gives frame 1;
                    // 0.05 gives frame 0.
                    barkExpression = Mathf.RoundToInt((barkCountdown / barkDuration) * 2) % 2;
                }
                else if (barkType == BarkType.Ruff) {
                    barkExpression = 0;
                }
                else if (barkType == BarkType.Whine) {
                    // Whine shows face 0 only in the second half of the bark, while Ruff holds
                    // face 0 throughout.
                    barkExpression = (barkCountdown / barkDuration) <= 0.5f ? 0 : -1;
                }
            }
            // Being carried counts as standing, so a held dog never shows run or air frames.
            if (carried || (!moving && grounded)) {
                if (barkExpression != -1) {
                    meshFilter.sharedMesh = variation.barkAnimation[barkExpression];
                }
                else if (!tailUp) {
                    meshFilter.sharedMesh = eyeAnimator.IsEyesClosed() ? variation.closingEyes : variation.standing;
                }
                else {
                    meshFilter.sharedMesh = eyeAnimator.IsEyesClosed() ? variation.closingEyesTailUp : variation.standingTailUp;
                }
            }
            else if (!grounded) {
                // Zero vertical velocity counts as falling.
                bool isFalling = rigidbody2D.velocity.y <= 0;
                if (barkExpression != -1) {
                    if (isFalling) {
                        meshFilter.sharedMesh = variation.fallBarkAnimation[barkExpression];
                    }
                    else {
                        meshFilter.sharedMesh = variation.jumpBarkAnimation[barkExpression];
                    }
                }
                else {
                    meshFilter.sharedMesh = isFalling ? variation.fall : variation.jump;
                }
            }
            else {
                // Only Bark reaches expression 1, so whines and ruffs while running use cycle A.
                // The cycle frame must fall within all three run arrays.
                if (barkExpression == 0) {
                    meshFilter.sharedMesh = variation.runBarkCycleA[frame];
                }
                else if (barkExpression == 1) {
                    meshFilter.sharedMesh = variation.runBarkCycleB[frame];
                }
                else {
                    meshFilter.sharedMesh = variation.runCycle[frame];
                }
            }
            // The countdown drops only after the mesh is chosen, so the first frame of a bark
            // shows its starting expression.
            barkCountdown = Mathf.Max(barkCountdown - Time.deltaTime, 0);

            // Sfx
            if (lastRunFrame != frame && speed != 0f && !IsCarried() && IsGrounded(GroundTestMode.Precise)) {
                bleepManager.AllocateAndPlay(footstepSFX, transform);
                lastRunFrame = frame;
            }
        }

        protected override void FixedUpdate() {
            base.FixedUpdate();

            if (groundController.IsGrounded()) {
                // Any grounded step refills the window, so the Generous test fails only after
                // groundedExtraFrames steps in the air.
                groundedExtraCountdown = groundedExtraFrames;
            }
            else {
                groundedExtraCountdown = Mathf.Max(groundedExtraCountdown - 1, 0);
            }

            if (player2joined) {
                if (attachedLeash == null || attachedLeash.player == null) {
                    // This switch plays no effect, unlike a detach made through OnUse.
                    SetPlayer2Mode(false, false);
                }
            }

            if (IsCarried()) {
                // Both targets are zeroed while the dog is held, because SetSpeed ignores input
                // then and would leave a stale walk target.
                regularGroundController.SetTargetVelocity(Vector2.zero);
                leashedGroundController.SetTargetVelocity(Vector2.zero);
            }
        }

        /// <summary>
        /// Controllers, ground controllers and physics material switch together, so exactly one of
        /// each pair is active.
        /// </summary>
        public void SetPlayer2Mode(bool joined, bool playEffect) {
            if (playEffect) {
                Explosion.Create(joined ? joinExplosion : timeoutExplosion, zone, transform.position, damageEffectColor, transform);
            }
            player2joined = joined;
            groundDetector.playerVelocityContribution = joined;
            regularGroundController.enabled = !joined;
            leashedGroundController.enabled = joined;
            mainCollider.sharedMaterial = joined ? leashedPhysicsMaterial : regularPhysicsMaterial;
            doggyPlayerController.enabled = joined;
            doggyAIController.enabled = !joined;
            if (joined) {
                // This clears any target velocity left from AI walking, so the dog stands still
                // until the player controller sets a new one.
                SetSpeed(0f);
            }
        }

        public bool IsWaitingForPlayer2() {
            return doggyJoinSticker != null;
        }

        public void SetTailStatus(bool up) {
            tailUp = up;
        }

        public void SetSpeed(float horizontal) {
            if (horizontal != 0f) {
                // Direction follows the sign of the input even while carried, so a held dog can
                // still turn. An input of 0 keeps the last direction.
                configuration.direction = (int)Mathf.Sign(horizontal);
            }
            if (IsCarried()) {
                return;
            }
            // Input is scaled by walkSpeed, so with the default 8 an input of 0.5 targets 4 units
            // per second to the right. Both controllers get the same target so switching mode
            // keeps the pace. While carried, speed keeps its last value.
            speed = (horizontal) * variation.walkSpeed;
            regularGroundController.SetTargetVelocity(Vector2.right * speed);
            leashedGroundController.SetTargetVelocity(Vector2.right * speed);
        }

        public void Jump() {
            if (IsCarried()) {
                // Jumping while carried makes the carrier throw the dog instead.
                GetCarryingHuman().Throw();
                return;
            }

            // The Generous test allows a jump for a few physics steps after walking off an edge,
            // and only the vertical velocity is replaced.
            if (IsGrounded(GroundTestMode.Generous)) {
                rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, variation.jumpStrength);
                bleepManager.AllocateAndPlay(jumpSFX, transform);
            }
        }

        public void Bark(BarkType barkType) {
            // Barks of any type are ignored until the current countdown ends.
            if (barkCountdown != 0f) {
                return;
            }

            this.barkType = barkType;

            // Sound
            Bleep bleep = null;
            if (barkType == BarkType.Whine) {
                bleep = whineSFX;
            }
            if (barkType == BarkType.Ruff) {
                bleep = ruffSFX;
            }
            if (barkType == BarkType.Bark) {
                // The box is pushed half its width ahead of the dog: with barkArea 2.5 × 2, facing
                // left at x = 10, it spans x 7.5 to 10.
                Vector2 barkCenter = new Vector2(transform.position.x + (configuration.direction * variation.barkArea.x * 0.5f), transform.position.y);
                int hitCount = Physics2D.OverlapBoxNonAlloc(barkCenter, variation.barkArea, 0f, barkColliders, layerManager.destructAreas);
                for (int i = 0; i < hitCount; i++) {
                    DestructableBase destructable = barkColliders[i].GetComponent<DestructArea>().destructable;
                    // With playerDamageImmunity, destructables that are a Player or derive from it
                    // are skipped.
                    if (!variation.playerDamageImmunity || (destructable as Player) == null) {
                        if (variation.puffForce != 0f) {
                            // A puff with puffForce is applied first, then the variation's damage
                            // type with zero force.
                            destructable.ApplyDamage(zone, DamageType.Puff, transform.position, variation.puffForce, this);
                        }
                        destructable.ApplyDamage(zone, variation.barkDamageType, transform.position, 0f, this);
                    }
                }
                bleep = barkSFX;
                barkParticleSystem.transform.localPosition = new Vector2(configuration.direction * 0.5f, 0);
                // Facing left adds 180 degrees so the particle direction mirrors the right-facing
                // angle.
                barkParticleSystem.transform.localRotation = Quaternion.Euler(0f, 0f, barkParticleSystemAngle + (configuration.direction == 1 ? 0 : 180));
                barkParticleSystem.Play();

                // Only a full Bark fires a bullet, and only for variations that have one.
                if (variation.bullet != null) {
                    Shoot();
                }
            }

            bleepManager.AllocateAndPlay(bleep, transform);

            // The countdown starts for every bark type, which blocks the next bark for
            // barkDuration seconds.
            barkCountdown = barkDuration;
        }

        public bool IsGrounded(GroundTestMode groundTestMode) {
            if (groundTestMode == GroundTestMode.Precise) {
                return groundController.IsGrounded();
            }
            else if (groundTestMode == GroundTestMode.Generous) {
                return groundController.IsGrounded() || groundedExtraCountdown != 0;
            }
            // Any value outside the two enum members throws.
            throw new System.NotImplementedException("This GroundTestMode doesn't exist!");
        }

        protected override bool OnIsUsableByPlayer()
        {
            Player player = (Player)GetCarryingHuman();
            // The dog is usable when it and the carrying player are both free, which attaches a
            // leash, or both leashed, which detaches it.
            return (IsLeashAttached() == player.IsLeashAttached());
        }

        protected override void OnUse()
        {
            Player player = GetCarryingHuman() as Player;
            if (player == null) { return; }
            if (!IsLeashAttached() && !player.IsLeashAttached())
            {
                // A leash is created only when neither side has one, and the sticker marks the dog
                // as waiting for player two.
                Leash.Create(spawnManager.leashPrefab, zone, player, this, false, default(Color));
                if (doggyJoinSticker == null) {
                    doggyJoinSticker = DoggyJoinSticker.Attach(this, stickerOffset);
                }
                bleepManager.AllocateAndPlay(leashSFX, transform);
            }
            else if (IsLeashAttached() && player.IsLeashAttached())
            {
                // Detaching also ends player-two mode with the timeout effect and removes the
                // sticker, so a jump press no longer joins.
                SetPlayer2Mode(false, true);
                DetachLeash();

                if (doggyJoinSticker != null) {
                    doggyJoinSticker.DetachAndDestroy();
                }
            }
        }

        public void AttachLeash(Leash leash) {
            attachedLeash = leash;
            configuration.floatA = 1;
            if (GetCarryingHuman() as Player != null) {
                // The item guide text is refreshed only when a Player carries the dog.
                itemGuideDisplay.RefreshUseText(true, configuration);
            }
        }

        public void DetachLeash() {
            if (attachedLeash != null) {
                // The leash's link back to the dog is cleared before this side's, so neither keeps
                // pointing at the other.
                attachedLeash.doggy = null;
            }
            attachedLeash = null;
            configuration.floatA = 0;
            if (GetCarryingHuman() as Player != null) {
                itemGuideDisplay.RefreshUseText(true, configuration);
            }
        }

        public override void OnPutIntoBackpack()
        {
            base.OnPutIntoBackpack();
            // A dog put into the backpack counts as not being walked.
            configuration.floatA = 0f;
        }

        public bool IsLeashAttached() {
            return attachedLeash != null;
        }

        public Leash GetAttachedLeash() {
            return attachedLeash;
        }

        public override bool EnableRotation() {
            return false;
        }

        private void Shoot() {
            HumanBase offender = GetCarryingHuman();
            // Muzzle velocity follows the facing direction, so bulletSpeed 15 facing right gives
            // 15 units per second to the right.
            Vector2 velocity = (Vector2)transform.right * configuration.direction * bulletSpeed;

            // baseVelocity keeps the muzzle velocity before any inherited motion is added.
            Vector2 baseVelocity = velocity;

            if (IsCarried()) {
                // The carrier's motion is inherited when the dog is held, its own motion
                // otherwise. With inheritVelocity 0.6, a carrier moving 5 to the right adds 3, for
                // 18 in total, while baseVelocity stays 15.
                velocity += GetCarryingHuman().rigidbody2D.velocity * inheritVelocity;
            } else {
                velocity += rigidbody2D.velocity * inheritVelocity;
            }
            // The dog itself is passed only when bulletImmunity is set and null otherwise, and
            // every shot is reported to the gun modulation source.
            Bullet.Create(variation.bullet, collider2Ds, GetCarryingHuman(), zone, gunPoint.position, velocity, baseVelocity, 1f, variation.bulletImmunity ? this : null, offender);
            gunModulationSource.OnShoot();
        }

        #region Collision Handling
        public override bool IsGrounded()
        {
            return groundController.IsGrounded();
        }
        #endregion
    }
}
