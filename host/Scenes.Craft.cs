/*
 * Builds one thruster craft prefab and places two spawners for it in the zone, the second with
 * direction -1. The craft gets a Rigidbody2D and a PlutoThrustController. That controller holds
 * three SpeedMatchers and five thruster arrays, each thruster a child particle system made by
 * Thruster. The first thrust sound group then collects those same particle systems. Both spawners
 * name prefab id 30, so the id passed to Prefab and the one in each Configuration must stay equal.
 */
using NiSpeedMatcher;
using UnityEngine;
using Uurnog;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Two thruster crafts hovering where they spawn, one upright and one upside down, and a
		/// loop voice for each one's thrust sound.
		/// </summary>
		static void Craft(SpawnManager spawnManager, Zone zone)
		{
			Pluto craft = Add<Pluto>("Craft");
			Rigidbody2D body = craft.gameObject.AddComponent<Rigidbody2D>();
			body.mass = 4;
			body.inertia = 1.5f;
			body.angularDrag = 1;
			PlutoThrustController controller = craft.gameObject.AddComponent<PlutoThrustController>();
			controller.targetXApproacher = new SpeedMatcher { distanceToSpeed = 0.5f, maxSpeed = 2, speedToOutput = 10, maxOutput = 20 };
			controller.angleCorrector = new SpeedMatcher { distanceToSpeed = 3, maxSpeed = 180, speedToOutput = 0.3f, maxOutput = 8 };
			// The lift offset follows the body's mass: 4 × 9.81 / 2 = 19.62, half the craft's
			// weight force, so changing the mass set above moves it too.
			controller.liftMatcher = new SpeedMatcher { distanceToSpeed = 1.5f, maxSpeed = 3, speedToOutput = 10, maxOutput = 30, offset = body.mass * 9.81f / 2 };
			controller.failsafeForce = 30;

			// Each thruster sits at (x, y) in the craft's local space and is turned about z, e.g.
			// the lift thrusters at (±0.8, -0.3) turned -90 degrees.
			controller.cwThrusters = new[] { Thruster("Cw Thruster", craft, 1, 0.2f, 90) };
			controller.ccwThrusters = new[] { Thruster("Ccw Thruster", craft, -1, 0.2f, 90) };
			controller.upsideDownThrusters = new[] { Thruster("Upside-Down Thruster", craft, 0, 0.3f, 90) };
			controller.leftLiftThrusters = new[] { Thruster("Left Lift Thruster", craft, -0.8f, -0.3f, -90) };
			controller.rightLiftThrusters = new[] { Thruster("Right Lift Thruster", craft, 0.8f, -0.3f, -90) };
			controller.thrustSoundGroups[0].sound = OneClipBleep("Thrust", 1);
			// This runs after all five thrusters exist, so the group collects all five particle
			// systems; placed earlier it would find fewer.
			controller.thrustSoundGroups[0].thrusters = craft.GetComponentsInChildren<ParticleSystem>();

			Prefab(spawnManager, 30, craft);
			Spawn(zone, "Craft Spawner", new Configuration { prefabID = 30 }, -18, 4);
			Spawn(zone, "Upside-Down Craft Spawner", new Configuration { prefabID = 30, direction = -1 }, -24, 4);
		}

		/// <summary>
		/// A thruster pushes against its right axis, which points at the angle given.
		/// </summary>
		static ParticleSystem Thruster(string name, Component craft, float x, float y, float angle)
		{
			ParticleSystem thruster = Add<ParticleSystem>(name, craft, x, y);
			thruster.transform.localRotation = Quaternion.Euler(0, 0, angle);
			return thruster;
		}
	}
}
