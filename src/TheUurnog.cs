/*
 * Drives a wheeled body by setting one shared torque on its ConstantForce2D wheels each physics
 * step. It chases the player's x while the player is inside the zone's borders, rocks around its
 * spawn x when the player is within rodeoDistance, and returns to that spawn x otherwise. A target
 * offset that flips side at random intervals keeps the motion uneven. Each frame it also publishes
 * camera proximity values and the player distance, and it keeps a count of lost modules for other
 * code to read.
 */
namespace Uurnog
{
	using NiOctopus;
	using Toolbox;
	using UnityEngine;

	public class TheUurnog : DestructableBase
	{
		public float minimalProximity
		{
			get;
			private set;
		}

		public float weakProximity
		{
			get;
			private set;
		}

		public float mediumProximity
		{
			get;
			private set;
		}

		public float strongProximity
		{
			get;
			private set;
		}

		public float playerDistance
		{
			get;
			private set;
		}

		public int lostModuleCount
		{
			get;
			private set;
		}

		[Header("Uurnog")]
		public Bleep				constantSFX;
		private LoopVoice			constantLoopVoice;

		public Bleep				motorSFX;
		private LoopVoice			motorLoopVoice;

		public float				targetShiftInterval		= 3.0f;
		public float				minTargetShift			= 1.0f;
		public float				maxTargetShift			= 4.0f;
		private float				targetShift;
		private float				targetShiftCountdown;

		public float				rodeoDistance			= 5.0f;
		public float				rodeoShiftMultiplier	= 2.0f;

		public Rigidbody2D			motorSource;
		public ConstantForce2D[]	torqueWheels;

		public AnimationCurve		targetOffsetToTorque	= AnimationCurve.Linear(-4.0f, 1.0f, 4.0f, -1.0f);
		public AnimationCurve		originOffsetToTorque	= AnimationCurve.Linear(-4.0f, 1.0f, 4.0f, -1.0f);
		public AnimationCurve		wheelsToVolume			= AnimationCurve.Linear(0.0f, 0.0f, 180.0f, 1.0f);
		public AnimationCurve		wheelsToPitch			= AnimationCurve.Linear(0.0f, 0.5f, 360.0f, 1.5f);

		public float				torqueMultiplier		= 10000.0f;
		private float				origin;

		private Player				player;
		private SingletonManager	singletonManager;

		private LoopManager			loopManager;
		private CameraVolumeRolloff	cameraVolumeRolloff;

		protected override void OnSpawn()
		{
			base.OnSpawn ();

			// Only the spawn x is kept, since every steering target is measured along x.
			origin						= transform.position.x;

			loopManager					= Octopus.GetManager<LoopManager> ();
			cameraVolumeRolloff			= Camera.main.GetComponent<CameraVolumeRolloff> ();

			constantLoopVoice			= loopManager.GetFreeVoice ().Take (transform);
			constantLoopVoice.Play (constantSFX, 1.0f, 1.0f);

			motorLoopVoice				= loopManager.GetFreeVoice ().Take (transform);
			// The motor loop starts at 0 and is set from wheel speed in each physics step.
			motorLoopVoice.Play (motorSFX, 0.0f, 1.0f);

			targetShiftCountdown		= targetShiftInterval;

			GetPlayer ();
		}

		protected override void OnEnable()
		{
			base.OnEnable ();

			GetPlayer ();
		}

		private void GetPlayer()
		{
			// The manager is cached on first use, but the player is fetched again on every spawn
			// and enable.
			if (singletonManager == null)
				singletonManager	= Octopus.GetManager<SingletonManager> ();

			player						= singletonManager.GetSingleton<Player> (true);
		}

		protected override void FixedUpdate()
		{
			base.FixedUpdate ();

			if (targetShiftCountdown == 0.0f)
			{
				// Unity's Mathf.Sign returns 1 for 0, so the first shift, after one interval, is
				// negative. After that the sign alternates, and the size is random between
				// minTargetShift and maxTargetShift.
				targetShift				= -Mathf.Sign (targetShift) * Random.Range (minTargetShift, maxTargetShift);
				targetShiftCountdown	= targetShiftInterval;
			}
			else
				targetShiftCountdown		= Mathf.Max (targetShiftCountdown - Time.deltaTime, 0.0f);

			float torque;
			// A missing border leaves that side unbounded.
			float leftBorderX		= zone.leftUurnogBorder == null ? float.MinValue : zone.leftUurnogBorder.transform.position.x;
			float rightBorderX		= zone.rightUurnogBorder == null ? float.MaxValue : zone.rightUurnogBorder.transform.position.x;
			// Near the player the target becomes origin plus the multiplied shift, so with shift 3
			// and the default multiplier of 2 it steers toward origin + 6. With the default curves
			// an offset of +2 gives -0.5 * 10000 = -5000, a negative torque, which Unity 2D treats
			// as clockwise.
			if (player != null && player.transform.position.x >= leftBorderX && player.transform.position.x <= rightBorderX)
			{
				// target player
				if (player.transform.position.x >= transform.position.x - rodeoDistance  && player.transform.position.x <= transform.position.x +rodeoDistance)
					// rodeo
					torque	= originOffsetToTorque.Evaluate (origin + targetShift * rodeoShiftMultiplier - transform.position.x) * torqueMultiplier;
				else
					torque	= targetOffsetToTorque.Evaluate (player.transform.position.x + targetShift - transform.position.x) * torqueMultiplier;
			}
			else
				// target origin
				torque	= originOffsetToTorque.Evaluate (origin - transform.position.x) * torqueMultiplier;
			
			for (int i = 0; i < torqueWheels.Length; ++i)
				torqueWheels [i].torque	= torque;

			// Rigidbody2D.angularVelocity is in degrees per second, so by default the motor
			// reaches full volume at 180 and a pitch of 1.5 at 360.
			motorLoopVoice.SetVolumeMultiplier (wheelsToVolume.Evaluate (Mathf.Abs (motorSource.angularVelocity)));
			motorLoopVoice.SetPitchMultiplier (wheelsToPitch.Evaluate (Mathf.Abs (motorSource.angularVelocity)));
		}

		protected override void Update()
		{
			base.Update ();

			minimalProximity	= cameraVolumeRolloff.Evaluate (transform.position, CameraVolumeRolloff.Strength.Minimal, true, true, false);
			weakProximity		= cameraVolumeRolloff.Evaluate (transform.position, CameraVolumeRolloff.Strength.Weak, true, true, false);
			mediumProximity		= cameraVolumeRolloff.Evaluate (transform.position, CameraVolumeRolloff.Strength.Medium, true, true, false);
			strongProximity		= cameraVolumeRolloff.Evaluate (transform.position, CameraVolumeRolloff.Strength.Strong, true, true, false);

			// -1 marks that no player is known.
			playerDistance		= player == null ? -1.0f : Vector2.Distance (transform.position, player.transform.position);
		}

		public void OnLostModule()
		{
			// Modules call this when they finish exploding.
			++lostModuleCount;
		}
	}
}
