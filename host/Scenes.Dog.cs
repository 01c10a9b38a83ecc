/*
 * Adds the dog's input manager, the leash prefab and the HUD use hints, then builds the dog on the
 * shared Body setup. The dog is registered as prefab 10, with one spawner setting its variation 1.
 * This must run after the HUD exists, since it reads the ItemGuideDisplay through
 * FindObjectOfType<HUDManager>. The rail bullet prefab made here is carried only by the second
 * variation that DogVariation builds.
 */
using DravaVia;
using UnityEngine;
using UnityEngine.UI;
using Uurnog;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The dog, in its gun variation, left of the bombs; the dog controls' manager, the leash
		/// prefab and the HUD's use hints for the dog.
		/// </summary>
		static void Dog(SpawnManager spawnManager, Zone zone)
		{
			Add<DoggyInputManagerBase>("DoggyInputManager", spawnManager.transform.parent);
			spawnManager.leashPrefab = Engine.MakePrefab(Add<Leash>("Leash"));

			ItemGuideDisplay guide = Object.FindObjectOfType<HUDManager>().itemGuideDisplay;
			guide.useText = Add<Text>("Use Text", guide);
			guide.useText.gameObject.SetActive(false);
			// Both hints name prefab 10, the dog's id, and differ only in floatA.
			guide.useHints = new[]
			{
				new ItemGuideDisplay.UseHint { prefabID = 10, text = "C: Leash" },
				new ItemGuideDisplay.UseHint { prefabID = 10, floatA = 1, text = "C: Unleash" },
			};

			Bullet bullet = Engine.MakePrefab(Add<Bullet>("Bullet"));
			bullet.damageType = DestructableBase.DamageType.Rail;

			Doggy dog = Body<Doggy>("Dog", 0.8f, 0.7f, PickupableLayer);
			dog.gameObject.AddComponent<DoggyAIController>();
			dog.gameObject.AddComponent<DoggyPlayerController>();
			dog.gameObject.AddComponent<EyeAnimator>();
			dog.gameObject.AddComponent<CycleAnimator>();
			dog.mainCollider = dog.GetComponent<BoxCollider2D>();
			// Read before the next step adds a second GroundController, so this finds the one Body
			// added. The leashed controller then shares the same body and collider but gets
			// acceleration 120.
			dog.regularGroundController = dog.GetComponent<GroundController>();
			dog.leashedGroundController = Grounded(dog, dog.mainCollider);
			dog.leashedGroundController.acceleration = 120;
			dog.groundDetector = dog.gameObject.AddComponent<GroundDetector>();
			dog.groundDetector.body = dog.rigidbody2D;
			dog.groundDetector.bodyCollider = dog.mainCollider;
			// A mask of layer 11 only: 1 << 11 = 2048.
			dog.groundDetector.playerLayers = 1 << HumanLayer;

			dog.meshFilter = Add<MeshFilter>("Sprite", dog);
			dog.gunPoint = Add<Transform>("Gun Point", dog.meshFilter, 0.45f, 0.1f);
			dog.leashAttachPoint = Add<Transform>("Leash Point", dog, 0, 0.2f);
			dog.barkParticleSystem = Add<ParticleSystem>("Bark Particles", dog);
			dog.joinExplosion = Effect("Dog Join", 0);
			dog.timeoutExplosion = Effect("Dog Timeout", 0);
			dog.leashSFX = OneClipBleep("Leash", 0.3f);
			dog.footstepSFX = OneClipBleep("Footstep", 0.05f);
			dog.jumpSFX = OneClipBleep("Dog Jump", 0.2f);
			dog.whineSFX = OneClipBleep("Whine", 0.4f);
			dog.ruffSFX = OneClipBleep("Ruff", 0.2f);
			dog.barkSFX = OneClipBleep("Bark", 0.4f);
			// Index 0 is the white dog with no bullet, index 1 the red Gun Dog carrying the rail
			// bullet; the spawner below sets variation 1.
			dog.variations = new[] { DogVariation("Dog", Color.white, null), DogVariation("Gun Dog", Color.red, bullet) };

			Prefab(spawnManager, 10, dog);
			Spawn(zone, "Dog Spawner", new Configuration { prefabID = 10, variation = 1 }, -12, 0.35f);
		}

		static Doggy.Variation DogVariation(string name, Color color, Bullet bullet)
		{
			// Single-frame meshes are named after the variation, e.g. "Gun Dog Jump"; the cycles
			// and bark animations come from Meshes as four frames each.
			Mesh One(string what) { return new Mesh { name = name + what }; }
			return new Doggy.Variation
			{
				standing = One(" Standing"), closingEyes = One(" Closing Eyes"), standingTailUp = One(" Standing Tail Up"), closingEyesTailUp = One(" Closing Eyes Tail Up"),
				runCycle = Meshes(name + " Run"), runBarkCycleA = Meshes(name + " Run Bark A"), runBarkCycleB = Meshes(name + " Run Bark B"),
				jump = One(" Jump"), fall = One(" Fall"),
				barkAnimation = Meshes(name + " Bark"), jumpBarkAnimation = Meshes(name + " Jump Bark"), fallBarkAnimation = Meshes(name + " Fall Bark"),
				barkColor = color, damageEffectColor = color, bullet = bullet,
			};
		}
	}
}
