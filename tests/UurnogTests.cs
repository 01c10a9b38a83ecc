/*
 * Tests TheUurnog, a wheeled body driven by wheel torque, and its jointed UurnogModules in a new
 * World per instance. The helpers read the first torque wheel and list modules from lowest to
 * highest, so index 0 is the bottom one. Other helpers deal damage from the Zone at a module's own
 * position, and move the player and then step frames.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Uurnog;
using Xunit;
using D = Uurnog.DestructableBase.DamageType;

namespace Tests
{
	public class UurnogTests
	{
		Harness world = new Harness("World");

		static TheUurnog Uurnog() { return Harness.Find<TheUurnog>(); }
		static float Torque() { return Uurnog().torqueWheels[0].torque; }
		static UurnogModule[] Modules() { return Object.FindObjectsOfType<UurnogModule>().OrderBy(m => m.transform.position.y).ToArray(); }
		static void Damage(UurnogModule m, D type) { m.ApplyDamage(Harness.Find<Zone>(), type, m.transform.position, 0, null); }
		static AudioSource Source(string clip) { return Object.FindObjectsOfType<AudioSource>().First(s => s.clip != null && s.clip.name == clip); }

		void PlayerAt(float x, int frames = 2)
		{
			Harness.Find<Player>().rigidbody2D.position = new Vector2(x, 0.9f);
			world.Run("wait " + frames);
		}

		[Fact]
		public void UurnogDrivesTowardThePlayerAboutItsOriginOrBack()
		{
			AudioSource motor = Source("Uurnog Motor");
			PlayerAt(0, 30);
			Assert.Equal(new[] { 0f, 0f, 0.5f }, new[] { Torque(), motor.volume, motor.pitch });
			Camera.main.transform.position = new Vector3(23, 0.8f, -10);
			world.Run("");
			TheUurnog u = Uurnog();
			Assert.Equal(new[] { 0.95, 0.9, 0.8, 0.6 }, new[] { u.minimalProximity, u.weakProximity, u.mediumProximity, u.strongProximity }.Select(p => System.Math.Round(p, 2)));
			PlayerAt(18, 30);
			Assert.Equal(new[] { 10000f, 1f, 1.39f }, new[] { Torque(), motor.volume, (float)System.Math.Round(motor.pitch, 2) });
			Rigidbody2D wheel = Uurnog().torqueWheels[0].GetComponent<Rigidbody2D>();
			// The body's speed matches a wheel of radius 0.5 rolling without slip: v = -ω·0.5,
			// with ω turned from degrees to radians. Negative torque therefore moves it toward
			// higher x.
			Assert.Equal(-wheel.angularVelocity / Mathf.Rad2Deg * 0.5f, Uurnog().rigidbody2D.velocity.x, 1);
			Assert.InRange(Uurnog().transform.position.x, 24, 25.5f);
			Assert.All(Modules(), m => Assert.Equal(Uurnog().transform.position.x, m.transform.position.x, 2));
			PlayerAt(34);
			// At about 24.5, with the player at 34, the torque is negative and drives toward the
			// player.
			Assert.Equal(-10000, Torque());

			Uurnog().rigidbody2D.position = new Vector2(22, 0.8f);
			PlayerAt(23);
			Assert.Equal(-10000, Torque());
			Object.Destroy(Harness.Find<Player>().gameObject);
			Uurnog().rigidbody2D.position = new Vector2(31, 0.8f);
			world.Run("wait 2");
			// With the player destroyed, the distance reads -1, and from 31 the torque turns
			// toward lower x.
			Assert.Equal(new[] { 10000f, -1f }, new[] { Torque(), Uurnog().playerDistance });
		}

		[Fact]
		public void ModulesActivateTakeDamageBalloonAndExplode()
		{
			UurnogModule[] modules = Modules();
			Assert.All(modules, m => Assert.Equal(Uurnog().rigidbody2D, m.GetComponent<FixedJoint2D>().connectedBody));
			List<string> meshes = new List<string>();
			while (!modules[1].isActive)
			{
				world.Run("");
				meshes.Add(modules[1].meshFilter.sharedMesh.name);
			}
			string off = "Uurnog Turret", on = off + " Active";
			// Collapsing runs of equal names shows the turret mesh blinking off, on, off, on
			// before the module counts as active.
			Assert.Equal(new[] { off, on, off, on }, meshes.Where((m, i) => i == 0 || m != meshes[i - 1]));
			Assert.Contains(Object.FindObjectsOfType<Explosion>(), e => e.name == "Uurnog Module Activation(Clone)");

			Damage(modules[0], D.Blast);
			Damage(modules[1], D.Blast);
			world.Run("wait 40");
			// After the blasts, the bottom module keeps 2 health and the turret 1; the turret also
			// smokes and tilts its mesh.
			Assert.Equal(new[] { 2, 1 }, modules.Select(m => m.health));
			Assert.True(modules[1].damageParticles.isPlaying);
			Assert.NotEqual(0, modules[1].meshFilter.transform.localEulerAngles.z);

			Damage(modules[1], D.Rail);
			world.Run("wait 2");
			// Rail damage sets the turret ballooning: its joint is removed and the balloon sound
			// plays. 110 steps later it is gone and counted as lost.
			Assert.True(modules[1].isBallooning && modules[1].GetComponent<FixedJoint2D>() == null && Source("Uurnog Balloon").isPlaying);
			world.Run("wait 48");
			Assert.True(modules[0].isActive);
			world.Run("wait 110");
			Assert.True(modules[1] == null && Uurnog().lostModuleCount == 1);
			Damage(modules[0], D.Zap);
			world.Run("wait 160");
			Assert.Equal(2, Uurnog().lostModuleCount);
		}

		[Fact]
		public void HealthStopsAtZeroAndBallooningStartsOnce()
		{
			UurnogModule turret = Modules()[1];
			world.Run("wait 45");
			// Damage past zero keeps health at 0 and starts the balloon only once, counted as one
			// modulation action.
			foreach (D type in new[] { D.Blast, D.Zap, D.Blast })
				Damage(turret, type);
			Assert.True(turret.health == 0 && turret.isBallooning);
			Assert.Equal(1, Harness.Find<UurnogModulationSource>().actions);
		}

		[Fact]
		public void ActivateAtFirstBrokenLinkNeedsOnlyOneChildGone()
		{
			// Runs twice with a fresh world. The disabled spare child stays attached, so when the
			// turret is lost, the bottom module activates only if the flag asks for the first
			// broken link.
			foreach (bool first in new[] { false, true })
			{
				world = new Harness("World");
				UurnogModule[] modules = Modules();
				modules[0].activateAtFirstBrokenLink = first;
				UurnogModule spare = Host.Scenes.Add<UurnogModule>("Spare");
				spare.enabled = false;
				modules[0].AddChildModule(spare);
				world.Run("wait 45");
				Damage(modules[1], D.Zap);
				world.Run("wait 60");
				Assert.Equal(first, modules[0].isActive);
			}
		}

		[Fact]
		public void ModulesWithoutASingleUurnogLeave()
		{
			// OnPostSpawn is non-public and is called through reflection, first with a second
			// TheUurnog in the spawnables and then with none. Each call posts a message, so
			// splitting the feed text gives three parts, and all modules leave.
			MethodInfo postSpawn = typeof(UurnogModuleBase).GetMethod("OnPostSpawn", BindingFlags.NonPublic | BindingFlags.Instance);
			List<SpawnableBase> spawnables = Harness.Find<Zone>().spawnables;
			spawnables.Add(Uurnog());
			postSpawn.Invoke(Modules()[1], null);
			spawnables.RemoveAll(s => s is TheUurnog);
			postSpawn.Invoke(Modules()[0], null);
			world.Run("");
			Assert.Equal(3, Harness.Find<UnityEngine.UI.Text>("FeedText").text.Split("requires a single Uurnog").Length);
			Assert.Empty(Modules());

			world = new Harness("World");
			// Despawning the Uurnog sets every module ballooning; they are all gone within 160
			// steps.
			Uurnog().Despawn(false);
			world.Run("wait 2");
			Assert.All(Modules(), m => Assert.True(m.isBallooning));
			world.Run("wait 160");
			Assert.Empty(Modules());
		}

		[Fact]
		public void TargetShiftAlternatesAndAMissingBorderOpensItsSide()
		{
			// Without the left border, the Uurnog drives toward a player at -50 but not toward one
			// at 50.
			Harness.Find<Zone>().leftUurnogBorder = null;
			PlayerAt(50);
			Assert.Equal(0, Torque());
			PlayerAt(-50);
			Assert.Equal(10000, Torque());

			PlayerAt(26, 200);
			// Sampled 180 steps apart, the torque sign flips each time while the player stays at
			// 26.
			Assert.Equal(new[] { 1f, -1f, 1f }, Enumerable.Range(0, 3).Select(i => { float sign = Mathf.Sign(Torque()); world.Run("wait 180"); return sign; }));
		}
	}
}
