/*
 * Steers a physics body with particle-system thrusters. Each physics step turns the distance to a
 * target x into a tilt angle, and that angle into a torque for the clockwise and counter-clockwise
 * sets. It also drives lift thrusters toward a target y, and swaps in a timed failsafe burst when
 * the body has tipped over. ApplyThruster alone pushes the Rigidbody2D, starts or stops particles
 * and records each thruster's force. The nested sound groups read those forces and the failure
 * flags every frame to shape looping engine audio.
 */
namespace Uurnog
{
	using UnityEngine;
	using System.Collections.Generic;
	using NiOctopus;
	using Toolbox;

	public class PlutoThrustController : MonoBehaviour
	{
		new private Rigidbody2D rigidbody2D;

		private Vector2						targetVector;
		private bool						enginesAreActive;
		private Pluto						pluto;

		[Header("Angle")]
		public NiSpeedMatcher.SpeedMatcher	targetXApproacher;
		public NiSpeedMatcher.SpeedMatcher	angleCorrector;

		public ParticleSystem[]				cwThrusters;
		public ParticleSystem[]				ccwThrusters;
		public ParticleSystem[]				upsideDownThrusters;

		public float						forceThreshold			= 0.5f;
		public float						upsideDownThrusterForce	= 50.0f;
		public float						upsideDownThrusterDot	= 0.5f;

		[Header("Lift")]
		public NiSpeedMatcher.SpeedMatcher	liftMatcher;

		public float						liftThrusterDot			= 0.5f;

		public AnimationCurve				tiltBalance					= AnimationCurve.Linear(-1.0f, 1.1f, 1.0f, 0.9f);

		public ParticleSystem[]				leftLiftThrusters;
		public ParticleSystem[]				rightLiftThrusters;

		[Header("Engine Failure")]
		private Dictionary<ParticleSystem, bool>	thrusterFailureStatuses	= new Dictionary<ParticleSystem, bool> ();
		private List<ParticleSystem> allThrusters	= new List<ParticleSystem>();

		[System.Serializable]
		public class ThrustSoundGroup
		{
			public Bleep				sound;
			public ParticleSystem[]		thrusters;

			public AnimationCurve		forceToPitchMultiplier	= AnimationCurve.Linear(0.0f, 0.8f, 100.0f, 2.5f);
			public AnimationCurve		forceToVolumeMultiplier	= AnimationCurve.Linear(0.0f, 0.0f, 100.0f, 1.0f);

			private PlutoThrustController	plutoThrustController;
			private LoopVoice			loopVoice;

			public void OnEnable(Transform transform, PlutoThrustController plutoThrustController)
			{
				// Claims a loop voice on this transform, started with 0 as its second argument and
				// the pitch the curve gives for zero force; Update then sets its multipliers every
				// frame.
				loopVoice	= Octopus.GetManager<LoopManager> ().GetFreeVoice ().Take (transform);
				loopVoice.Play (sound, 0.0f, this.forceToPitchMultiplier.Evaluate (0.0f));

				this.plutoThrustController	= plutoThrustController;
			}

			public void Update(float deltaTime)
			{
				// Returning here keeps the averages below from dividing by zero.
				if (thrusters.Length == 0)
					return;

				float pitchMultiplier	= 0.0f;
				float volumeMultiplier	= 0.0f;
				if (plutoThrustController.enginesAreActive)
				{
					// Failed thrusters add nothing but still count in the divisor. With the
					// default curves, two thrusters at forces 100 and 0 give pitch (2.5 + 0.8) / 2
					// = 1.65 and volume (1.0 + 0) / 2 = 0.5; with engines off both are 0. Each
					// thruster listed here must also be in the controller's arrays, or the
					// dictionary lookup throws.
					for	(int i = 0; i < thrusters.Length; ++i)
					{
						if (plutoThrustController.thrusterFailureStatuses [thrusters [i]] == true)
							continue;

						float force = plutoThrustController.thrusterForces [thrusters [i]];
						pitchMultiplier += forceToPitchMultiplier.Evaluate (force);
						volumeMultiplier += forceToVolumeMultiplier.Evaluate (force);
					}
				}

				loopVoice.SetPitchMultiplier (pitchMultiplier / thrusters.Length);
				loopVoice.SetVolumeMultiplier (volumeMultiplier / thrusters.Length);
			}

			public void OnDisable()
			{
				loopVoice.ReleaseAndDecay (0.2f);
				loopVoice	= null;
			}
		}
		[Header("Sound")]
		public ThrustSoundGroup[]	thrustSoundGroups				= new ThrustSoundGroup[] { new ThrustSoundGroup () };
		private Dictionary<ParticleSystem, float>	thrusterForces	= new Dictionary<ParticleSystem, float>();

		[Header("Failsafe")]
		public float				failsafeDot					= -0.25f;
		public float				failsafeWait				= 3.0f;
		public float				failsafeTime				= 2.0f;
		public float				failsafeForce				= 180.0f;
		public float				failsafeThrusterDot			= 0.15f;
		private float				failsafeCountdown;

		private void Awake()
		{
			pluto			= GetComponent<Pluto> ();
			rigidbody2D		= GetComponent<Rigidbody2D> ();

			targetVector	= transform.position;

			// Dictionary.Add below throws if one particle system sits in two arrays, so each
			// thruster must be listed once.
			foreach (ParticleSystem thruster in cwThrusters)
				allThrusters.Add (thruster);
			foreach (ParticleSystem thruster in ccwThrusters)
				allThrusters.Add (thruster);
			foreach (ParticleSystem thruster in upsideDownThrusters)
				allThrusters.Add (thruster);
			foreach (ParticleSystem thruster in leftLiftThrusters)
				allThrusters.Add (thruster);
			foreach (ParticleSystem thruster in rightLiftThrusters)
				allThrusters.Add (thruster);

			foreach (ParticleSystem thruster in allThrusters)
			{
				thrusterFailureStatuses.Add (thruster, false);
				thrusterForces.Add (thruster, 0.0f);
			}
		}

		private void OnEnable()
		{
			for (int i = 0; i < thrustSoundGroups.Length; ++i)
				thrustSoundGroups [i].OnEnable (transform, this);
		}

		private void OnDisable()
		{
			for (int i = 0; i < thrustSoundGroups.Length; ++i)
				thrustSoundGroups [i].OnDisable ();
		}

		public Vector2 GetTargetVector()
		{
			return targetVector;
		}

		public void SetTargetVector(Vector2 vector)
		{
			targetVector	= vector;
		}

		/// <summary>
		/// Re-rolls every thruster on each call, clearing earlier failures; a chance of 0 leaves
		/// all of them working.
		/// </summary>
		public void SetThrusterFailure(float failChance)
		{
			foreach (ParticleSystem thruster in allThrusters)
				thrusterFailureStatuses [thruster]	= (Random.value < failChance);
		}

		public void SetEngineStatus(bool status)
		{
			// Particles stop only on an on-to-off change; recorded forces stay as they were, and
			// the sound groups mute themselves by checking enginesAreActive.
			if (enginesAreActive == true && status == false)
			{
				for (int i = 0; i < cwThrusters.Length; ++i)
					cwThrusters [i].Stop ();
				for (int i = 0; i < ccwThrusters.Length; ++i)
					ccwThrusters [i].Stop ();
				for (int i = 0; i < upsideDownThrusters.Length; ++i)
					upsideDownThrusters [i].Stop ();
				for (int i = 0; i < leftLiftThrusters.Length; ++i)
					leftLiftThrusters [i].Stop ();
				for (int i = 0; i < rightLiftThrusters.Length; ++i)
					rightLiftThrusters [i].Stop ();
			}

			enginesAreActive	= status;
		}

		private void Update()
		{
			for (int i = 0; i < thrustSoundGroups.Length; ++i)
				thrustSoundGroups [i].Update (Time.deltaTime);
		}

		private void FixedUpdate()
		{
			// With engines off nothing is driven, and the failsafe timer starts over once they are
			// back on.
			if (enginesAreActive == false)
			{
				failsafeCountdown	= 0.0f;
				return;
			}

			// target to position
			float targetAngle 	= -targetXApproacher.Evaluate (transform.position.x, rigidbody2D.velocity.x, targetVector.x, 0.0f);

			// target to angle
			float torque	= angleCorrector.EvaluateAngular (rigidbody2D.rotation, rigidbody2D.angularVelocity, targetAngle, 0.0f);

			bool failsafeActivated	= false;
			// This dot is minus the cosine of the tilt, so the default -0.25 trips past about 75.5
			// degrees from upright. The first tipped step arms the timer at failsafeWait +
			// failsafeTime (5 s by default). The burst runs while 0 < countdown <= failsafeTime,
			// so after 3 s for 2 s, and a body that stays over re-arms and repeats. Righting it
			// resets the timer.
			if (Vector2.Dot(Vector2.down, transform.up) > failsafeDot)
			{
				if (failsafeCountdown == 0.0f)
					failsafeCountdown	= failsafeWait + failsafeTime;
				
				if (0.0f < failsafeCountdown && failsafeCountdown <= failsafeTime)
					failsafeActivated	= true;

				failsafeCountdown		= Mathf.Max (failsafeCountdown - Time.deltaTime, 0.0f);
			}
			else
				failsafeCountdown	= 0.0f;

			if (failsafeActivated == true)
			{
				for (int i = 0; i < allThrusters.Count; ++i)
				{
					// Thrusters push opposite their local right axis, so those whose right axis
					// points down past failsafeThrusterDot push upward at failsafeForce; all
					// others switch off.
					if (Vector2.Dot (Vector2.down, allThrusters [i].transform.right) > failsafeThrusterDot)
						ApplyThruster (allThrusters [i], failsafeForce);
					else
						ApplyThruster (allThrusters [i], 0.0f);
				}
			}

			// The two sets get the same torque with opposite signs; since ApplyThruster drops
			// forces at or below forceThreshold, only one set fires for a given sign.
			if (failsafeActivated == false)
			{
				// cw
				for (int i = 0; i < cwThrusters.Length; ++i)
					ApplyThruster (cwThrusters [i], -torque);

				// ccw
				for (int i = 0; i < ccwThrusters.Length; ++i)
					ApplyThruster (ccwThrusters [i], torque);

				// upside down
				if (Vector2.Dot(Vector2.down, transform.up) > upsideDownThrusterDot)
				{
					// With the default dot of 0.5 these fire only past 120 degrees of tilt, and
					// only at or below pluto.origin.y.
					for (int i = 0; i < upsideDownThrusters.Length; ++i)
						ApplyThruster (upsideDownThrusters [i], transform.position.y <= pluto.origin.y ? upsideDownThrusterForce : 0.0f);
				}
				else
				{
					for (int i = 0; i < upsideDownThrusters.Length; ++i)
						ApplyThruster (upsideDownThrusters [i], 0.0f);
				}

				// lifting
				if	(Vector2.Dot(Vector2.up, transform.up) > liftThrusterDot)
				{
					// This is the x component of transform.up, from -1 to 1. With the default
					// tiltBalance and up.x = 0.5, the left set gets lift * 0.95 and the right set
					// lift * 1.05. With the default dots, between 60 and 120 degrees of tilt
					// neither lift nor upside-down thrusters fire.
					float targetOffset	= (transform.position + transform.up).x - transform.position.x;
					float lift			= liftMatcher.Evaluate (rigidbody2D.position.y, rigidbody2D.velocity.y, targetVector.y, 0.0f);

					float leftLift		= lift * tiltBalance.Evaluate (targetOffset);
					for (int i = 0; i < leftLiftThrusters.Length; ++i)
						ApplyThruster (leftLiftThrusters [i], leftLift);
					float rightLift		= lift * tiltBalance.Evaluate (-targetOffset);
					for (int i = 0; i < rightLiftThrusters.Length; ++i)
						ApplyThruster (rightLiftThrusters [i], rightLift);
				}
				else
				{
					for (int i = 0; i < leftLiftThrusters.Length; ++i)
						ApplyThruster (leftLiftThrusters [i], 0.0f);
					for (int i = 0; i < rightLiftThrusters.Length; ++i)
						ApplyThruster (rightLiftThrusters [i], 0.0f);
				}
			}
		}

		/// <summary>
		/// Forces at or below forceThreshold, negative ones included, or any force on a failed
		/// thruster record 0 and stop the particles. Otherwise the force is recorded for the sound
		/// groups and applied at the thruster's position, opposite its local right axis.
		/// </summary>
		public void ApplyThruster(ParticleSystem thruster, float force)
		{
			if (force > forceThreshold && thrusterFailureStatuses [thruster] == false)
			{
				thrusterForces [thruster]	= force;
				rigidbody2D.AddForceAtPosition ((Vector2)thruster.transform.right * -force, (Vector2)thruster.transform.position);
				if (thruster.isPlaying == false)
					thruster.Play ();
			}
			else
			{
				thrusterForces [thruster]	= 0.0f;
				if (thruster.isPlaying == true)
					thruster.Stop ();
			}
		}
	}
}
