/*
 * Sets the zone's Uurnog borders at x 16 and 36, builds the Uurnog and its module as prefabs 20
 * and 21, and places them stacked at x 26, halfway between the borders. The Uurnog carries two
 * wheel children, each a Rigidbody2D with a circle collider and a ConstantForce2D. Those force
 * components form its torqueWheels, and the back wheel's body is its motorSource. Module variation
 * 0 is the base and variation 1 the turret, each with an inactive and an active mesh.
 */
using UnityEngine;
using Uurnog;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The Uurnog between its borders, its two wheels under constant torque, a module on it
		/// with a child module on top, a bomb near it.
		/// </summary>
		static void Uurnog(SpawnManager spawnManager, Zone zone)
		{
			zone.leftUurnogBorder = Add<Transform>("Uurnog Left Border", zone, 16, 0);
			zone.rightUurnogBorder = Add<Transform>("Uurnog Right Border", zone, 36, 0);

			TheUurnog uurnog = Body<TheUurnog>("Uurnog", 4, 1.6f, 0);
			uurnog.constantSFX = OneClipBleep("Uurnog Hum", 2);
			uurnog.motorSFX = OneClipBleep("Uurnog Motor", 1);
			uurnog.torqueWheels = new[] { Wheel("Uurnog Back Wheel", uurnog, -1.5f), Wheel("Uurnog Front Wheel", uurnog, 1.5f) };
			// The body is reached through the ConstantForce2D, because Wheel returns that
			// component rather than the Rigidbody2D.
			uurnog.motorSource = uurnog.torqueWheels[0].GetComponent<Rigidbody2D>();

			UurnogModule module = Body<UurnogModule>("Uurnog Module", 1.2f, 1.2f, 0);
			module.meshFilter = Add<MeshFilter>("Module Sprite", module);
			module.health = 2;
			module.cycleAnimator = module.gameObject.AddComponent<CycleAnimator>();
			module.activationExplosion = Effect("Uurnog Module Activation", 0);
			module.loseHealthExplosion = Effect("Uurnog Module Hit", 0);
			module.balloonDropExplosion = Effect("Uurnog Module Drop", 0);
			module.moduleExplosionPrefab = Effect("Uurnog Module Explosion", 0);
			module.damageParticles = Add<ParticleSystem>("Smoke", module);
			module.balloonParticles = Add<ParticleSystem>("Balloon", module);
			module.balloonBleep = OneClipBleep("Uurnog Balloon", 1);
			module.dropMaterial = new PhysicsMaterial2D { name = "Uurnog Module Drop" };
			module.variations = new[]
			{
				new UurnogModuleBase.Variation { inactiveMesh = new Mesh { name = "Uurnog Base" }, activeMesh = new Mesh { name = "Uurnog Base Active" } },
				new UurnogModuleBase.Variation { inactiveMesh = new Mesh { name = "Uurnog Turret" }, activeMesh = new Mesh { name = "Uurnog Turret Active" } },
			};

			Prefab(spawnManager, 20, uurnog);
			Prefab(spawnManager, 21, module);
			Spawn(zone, "Uurnog Spawner", new Configuration { prefabID = 20 }, 26, 0.8f);
			// The heights stack the boxes flush: the 1.6-high Uurnog at 0.8 tops out at 1.6. The
			// 1.2-high base at 2.2 spans 1.6 to 2.8, and the turret at 3.4 spans 2.8 to 4.
			Spawn(zone, "Uurnog Base Spawner", new Configuration { prefabID = 21, floatA = 1 }, 26, 2.2f);
			Spawn(zone, "Uurnog Turret Spawner", new Configuration { prefabID = 21, variation = 1, direction = -1, floatA = 2, floatB = 1 }, 26, 3.4f);
			// Prefab 4 is the bomb that Level registers.
			Spawn(zone, "Uurnog Bomb Spawner", new Configuration { prefabID = 4, floatB = 3 }, 21, 0.3f);
		}

		/// <summary>
		/// A wheel turns under its constant torque and, touching the ground, rolls the Uurnog along.
		/// </summary>
		static ConstantForce2D Wheel(string name, Component uurnog, float x)
		{
			// The wheel sits at (x, -0.3) below the Uurnog's center, with gravity scale 0, inertia
			// 320 and angular drag 5; its circle of radius 0.5 is what touches the ground.
			Rigidbody2D wheel = Add<Rigidbody2D>(name, uurnog, x, -0.3f);
			wheel.gravityScale = 0;
			wheel.inertia = 320;
			wheel.angularDrag = 5;
			wheel.gameObject.AddComponent<CircleCollider2D>().radius = 0.5f;
			return wheel.gameObject.AddComponent<ConstantForce2D>();
		}
	}
}
