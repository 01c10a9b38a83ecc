/*
 * Runs one module jointed to the single TheUurnog in its zone. While its child modules hold, it
 * stays inactive and ignores damage. Once they are gone it activates after a short flashing
 * countdown, then takes damage by type until health reaches 0. At 0 it floats off under a randomly
 * aimed push, drops, explodes and despawns. A child counts as gone once it is destroyed or
 * ballooning, so losing one module can activate the module it was registered with through
 * AddChildModule. Subclasses hook in through OnActivate and OnModuleExplosion.
 */
namespace Uurnog
{
	using UnityEngine;

	using System.Collections.Generic;

	using NiOctopus;
	using Toolbox;

	public class UurnogModuleBase : DestructableBase
	{
		public float				activationTotalTime = 0.7f;
		public float				activationFlashTime = 0.25f;
		public int					blastHealthReduction= 1;
		public int					zapHealthReduction	= 2;
		public int					railHealthReduction	= 1;

		/// <summary>
		/// new hides the base class member of the same name; code holding a DestructableBase
		/// reference reads the base member, not this one.
		/// </summary>
		new public bool				isActive
		{
			get;
			private set;
		}

		[Header("Module")]
		public MeshFilter			meshFilter;

		private List<UurnogModuleBase> childModules		= new List<UurnogModuleBase>();
		protected UurnogModulationSource modulationSource;
		protected TheUurnog			uurnog;
		private FixedJoint2D		uurnogJoint;
		private int					initialChildModuleCount;

		public CycleAnimator		cycleAnimator;
		public bool					activateAtFirstBrokenLink;
		private float				activationCountdown;
		public Explosion			activationExplosion;

		[Header("Damage")]
		public Explosion			loseHealthExplosion;
		public int					health				= 1;
		private int					startHealth;

		public float				shakeInterval		= 0.5f;
		public AnimationCurve		healthToShake		= AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 0.0f);
		public float				shakeMultiplier		= 10.0f;
		private float				shakeCountdown;

		public ParticleSystem		damageParticles;

		[Header("Balloon")]
		public bool					keepJointWhileBallooning;
		public ParticleSystem		balloonParticles;
		public float				balloonForce		= 10.0f;
		public float				balloonGravityScale	= 0.05f;
		private bool				isDropping;
		private bool				deathInitiated;
		new public bool				isBallooning
		{
			get;
			private set;
		}
		public Vector2				size				= Vector2.one;
		public float				balloonTotalTime	= 2.5f;
		public float				balloonDropTime		= 1.0f;
		public float				balloonAngularDrag			= 8.0f;
		public float				forceRandomAngle	= 65.0f;
		public Explosion			balloonDropExplosion;
		public Explosion			moduleExplosionPrefab;
		public PhysicsMaterial2D	dropMaterial;
		private float				balloonCountdown;

		public Bleep				balloonBleep;
		private LoopVoice			balloonLoopVoice;
		private LoopManager			loopManager;

		public AnimationCurve		angleToPitchMultiplier		= AnimationCurve.Linear(-180.0f, 1.0f, 180.0f, 1.0f);

		[System.Serializable]
		public class Variation
		{
			public Mesh				inactiveMesh;
			public Mesh				activeMesh;
		}
		public Variation[]			variations;
		protected Variation			variation
		{
			get;
			private set;
		}

		protected override void OnSpawn()
		{
			base.OnSpawn ();

			// configuration.variation must index variations, and configuration.direction mirrors
			// the mesh along x.
			variation					= variations [configuration.variation];
			meshFilter.sharedMesh		= variation.inactiveMesh;

			meshFilter.transform.localScale	= new Vector3 (configuration.direction, 1.0f, 1.0f);

			// The emitter's random spot within plus or minus size and its random rotation set
			// where and which way the balloon push acts once health runs out.
			balloonParticles.transform.localPosition	= new Vector2 (Random.Range (-size.x, size.x), Random.Range (-size.y, size.y));
			balloonParticles.transform.localRotation	= Quaternion.Euler (0.0f, 0.0f, Random.Range (0.0f, 360.0f));

			// Random between balloonDropTime and balloonTotalTime (1 to 2.5 s by default); the
			// part above balloonDropTime is spent pushing and the rest falling.
			balloonCountdown			= Random.Range (balloonDropTime, balloonTotalTime);
			activationCountdown			= activationTotalTime;

			startHealth					= health;

			loopManager					= Octopus.GetManager<LoopManager> ();

			modulationSource			= (UurnogModulationSource)Octopus.GetManager<ModulationManager> ().GetSourceByID ("Uurnog");
		}

		public void AddChildModule(UurnogModuleBase module)
		{
			childModules.Add (module);
			// This count only grows, so Update can spot the first lost child when
			// activateAtFirstBrokenLink is set.
			++initialChildModuleCount;
		}

		protected override void OnPostSpawn()
		{
			base.OnPostSpawn ();

			List<SpawnableBase> 		spawnables	= zone.GetSpawnablesByType (typeof(TheUurnog));
			// Modules need exactly one TheUurnog to joint to; with none or several, this one
			// disables and despawns itself.
			if (spawnables.Count != 1)
			{
				Debug.Log ("A Uurnog Module Base requires a single Uurnog to be present in the zone.");
				gameObject.SetActive (false);
				Despawn (false);
				return;
			}

			uurnog						= (TheUurnog)spawnables [0];

			uurnogJoint					= gameObject.AddComponent<FixedJoint2D> ();
			uurnogJoint.connectedBody	= uurnog.rigidbody2D;
		}

		protected override void Update()
		{
			base.Update ();

			// If the uurnog is gone before this module dies, health is forced to 0 and blast
			// damage is applied. OnDamageCallback lets damage through when uurnog is null, and
			// with health already 0 ballooning starts.
			if (isBallooning == false && uurnog == null)
			{
				health					= 0;
				ApplyDamage (zone, DestructableBase.DamageType.Blast, transform.position, 0.0f, null, null);
			}

			if (health != startHealth)
			{
				if (damageParticles != null && damageParticles.isPlaying == false)
					damageParticles.Play ();

				shakeCountdown			= Mathf.Max (shakeCountdown - Time.deltaTime, 0.0f);

				if (shakeCountdown == 0.0f)
				{
					// With the default curve, health 1 of 2 gives 0.5 and a 5 degree limit, so the
					// mesh jumps to a random angle within plus or minus 5 degrees every
					// shakeInterval.
					float healthPercentage	= (float)health / startHealth;
					float shakeAngle		= healthToShake.Evaluate (healthPercentage) * shakeMultiplier;
					meshFilter.transform.localEulerAngles	= new Vector3 (0.0f, 0.0f, Random.Range (-shakeAngle, shakeAngle));
					shakeCountdown			= shakeInterval;
				}
			}

			if (isActive == false)
			{
				int childModuleCount		= 0;
				// Destroyed children compare equal to null in Unity and ballooning ones count as
				// lost; both are removed, so childModuleCount ends as the number still attached.
				while (childModuleCount < childModules.Count)
				{
					if (childModules [childModuleCount] == null)
						childModules.RemoveAt (childModuleCount);
					else
					{
						if (childModules [childModuleCount].isBallooning == true)
							childModules.RemoveAt (childModuleCount);
						else
							++childModuleCount;
					}
				}
				// A module with no children meets this at once and activates after
				// activationTotalTime. The zero check runs before the decrement, so activation
				// lands on the step after the countdown reaches 0. During the last
				// activationFlashTime the mesh follows cycleAnimator's frame.
				if (childModuleCount == 0 || (activateAtFirstBrokenLink == true && childModuleCount != initialChildModuleCount))
				{
					if (activationCountdown == 0.0f)
					{
						Explosion.Create (activationExplosion, zone, transform.position, damageEffectColor, transform);

						meshFilter.sharedMesh	= variation.activeMesh;
						isActive = true;

						OnActivate ();
					}
					else if (activationCountdown <= activationFlashTime)
					{
						meshFilter.sharedMesh	= cycleAnimator.GetFrame () == 1 ? variation.activeMesh : variation.inactiveMesh;
					}
					activationCountdown		= Mathf.Max	(activationCountdown -  Time.deltaTime, 0.0f);
				}
			}
		}

		protected virtual void OnActivate()
		{
		}

		protected override void FixedUpdate()
		{
			base.FixedUpdate ();

			if (isBallooning == true)
			{
				// Each push step applies balloonForce opposite the emitter's right axis, turned by
				// a random angle up to forceRandomAngle either way, and the pitch follows the
				// rotation wrapped to -180..180.
				if (balloonCountdown >= balloonDropTime)
				{
					rigidbody2D.AddForceAtPosition ((Quaternion.Euler(0.0f, 0.0f, Random.Range(-forceRandomAngle, forceRandomAngle)) * -balloonParticles.transform.right) * balloonForce, balloonParticles.transform.position);

					balloonLoopVoice.SetPitchMultiplier (angleToPitchMultiplier.Evaluate (MathTools.Repeat (rigidbody2D.rotation, -180.0f, 180.0f)));
				}
				else if (isDropping == false)
				{
					// Runs once, when the countdown first falls below balloonDropTime: full
					// gravity and the drop material take over, and the balloon loop is released.
					Explosion.Create (balloonDropExplosion, zone, transform.position, damageEffectColor, transform, this);

					rigidbody2D.gravityScale	= 1.0f;
					rigidbody2D.sharedMaterial	= dropMaterial;

					balloonParticles.Stop ();
					isDropping					= true;

					balloonLoopVoice.ReleaseAndDecay (0.2f);
					balloonLoopVoice			= null;
				}

				// Example: a countdown of 1.8 with the default drop time gives 0.8 s of pushing,
				// then 1 s of falling before the explosion and despawn.
				if (balloonCountdown == 0.0f)
				{
					Explosion explosion	= Explosion.Create (moduleExplosionPrefab, zone, transform.position, damageEffectColor, transform, this);

					OnModuleExplosion (explosion);

					modulationSource.OnUurnogAction (UurnogModulationSource.UurnogAction.ModuleExplosion);

					if (uurnog != null)
						uurnog.OnLostModule ();

					Despawn (true);
				}
				balloonCountdown		= Mathf.Max (balloonCountdown - Time.deltaTime, 0.0f);
			}
		}

		protected virtual void OnModuleExplosion(Explosion explosion)
		{
		}

		protected override void OnDamageCallback(DamageType damageType)
		{
			base.OnDamageCallback (damageType);

			// Inactive modules ignore damage while their uurnog exists, and deathInitiated blocks
			// any damage after ballooning starts.
			if (isActive == false && uurnog != null)
				return;

			if (deathInitiated == true)
				return;

			bool healthLost			= true;
			// Example with defaults and health 3: a zap leaves 1, then a rail leaves 0 and starts
			// ballooning. Reductions clamp at 0, and other damage types change nothing and create
			// no explosion.
			switch (damageType)
			{
			case DamageType.Blast:
				health				= Mathf.Max (health - blastHealthReduction, 0);
				break;
			case DamageType.Zap:
				health				= Mathf.Max (health - zapHealthReduction, 0);
				break;
			case DamageType.Rail:
				health				= Mathf.Max (health - railHealthReduction, 0);
				break;
			default:
				healthLost			= false;
				break;
			}

			if (healthLost == true)
				Explosion.Create (loseHealthExplosion, zone, transform.position, damageEffectColor, transform, this);

			if (health == 0)
			{
				// Unless keepJointWhileBallooning is set, the joint to the uurnog is removed so
				// the module floats free.
				if (keepJointWhileBallooning == false && uurnogJoint != null)
					Destroy (uurnogJoint);

				rigidbody2D.gravityScale	= balloonGravityScale;
				rigidbody2D.angularDrag		= balloonAngularDrag;
				balloonParticles.Play ();
				isBallooning				= true;
				deathInitiated				= true;

				balloonLoopVoice			= loopManager.GetFreeVoice ().Take (transform);
				balloonLoopVoice.Play (balloonBleep, 1.0f, angleToPitchMultiplier.Evaluate (MathTools.Repeat (rigidbody2D.rotation, -180.0f, 180.0f)));

				modulationSource.OnUurnogAction (UurnogModulationSource.UurnogAction.BalloonStarted);
			}
		}
	}
}
