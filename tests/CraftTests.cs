/*
 * Drives the World scene's thrust-controlled craft through script frames and checks which of its
 * five thruster lists play, the pitch and volume of its loop sound, and where it ends up. Each
 * test gets a new instance, so a new Harness reloads the scene, and the craft field then finds the
 * craft standing at x -18. Pinned resets the body before every frame, so one tilt can be held
 * while the controller's timing is watched.
 */
using System.Collections.Generic;
using System.Linq;
using NiOctopus;
using UnityEngine;
using Uurnog;
using Xunit;

namespace Tests
{
	public class CraftTests
	{
		readonly Harness world = new Harness("World");
		/// <summary>
		/// Field initializers run in written order, so world has loaded the scene before this
		/// search runs.
		/// </summary>
		readonly PlutoThrustController craft = Object.FindObjectsOfType<PlutoThrustController>().First(c => c.transform.position.x == -18);

		/// <summary>
		/// Which thrusters play: cw, ccw, upside-down, left lift, right lift.
		/// </summary>
		static string Firing(PlutoThrustController c)
		{
			return string.Concat(new[] { c.cwThrusters, c.ccwThrusters, c.upsideDownThrusters, c.leftLiftThrusters, c.rightLiftThrusters }.Select(t => t[0].isPlaying ? "1" : "0"));
		}

		static AudioSource Sound(Component c)
		{
			// Picks the busy loop voice sitting at the component's position; First throws if none
			// is playing there.
			return Object.FindObjectsOfType<LoopVoice>().First(v => !v.IsFree() && Vector3.Distance(v.transform.position, c.transform.position) < 0.001f).source;
		}

		/// <summary>
		/// Frames with the craft held at its origin at the angle given.
		/// </summary>
		List<string> Pinned(float angle, int frames)
		{
			Rigidbody2D body = craft.GetComponent<Rigidbody2D>();
			return Enumerable.Range(0, frames).Select(i =>
			{
				// Resetting before each frame rather than once keeps the physics step from moving
				// or turning the craft, so only the controller's own timing changes the output.
				body.position = new Vector2(-18, 4);
				body.velocity = Vector2.zero;
				body.rotation = angle;
				body.angularVelocity = 0;
				world.Run("");
				return Firing(craft);
			}).ToList();
		}

		[Fact]
		public void UprightCraftHoldsItsOriginAndCorrectsItsAngle()
		{
			world.Run("wait 60");
			Assert.Equal(4, craft.transform.position.y, 3);
			Assert.Equal("00011", Firing(craft));
			// The last argument is the number of decimal places both values are rounded to before
			// they are compared.
			Assert.Equal((2 * (0.8f + 1.7f * 0.1962f) + 3 * 0.8f) / 5, Sound(craft).pitch, 3);
			Assert.Equal(2 * 0.1962f / 5, Sound(craft).volume, 3);

			// A positive angle is a counter-clockwise tilt, and the clockwise list must start
			// within two frames while the lift pair keeps playing.
			craft.GetComponent<Rigidbody2D>().rotation = 20;
			world.Run("", "");
			Assert.Equal("10011", Firing(craft));
			world.Run("wait 300");
			Assert.InRange(craft.transform.position.x, -18.1f, -17.9f);
			Assert.InRange(craft.transform.position.y, 3.9f, 4.1f);
		}

		[Fact]
		public void UpsideDownCraftHoldsItselfUpThenTurnsUpright()
		{
			PlutoThrustController flipped = Object.FindObjectsOfType<PlutoThrustController>().First(c => c.transform.position.x == -24);
			// Index 2 is the upside-down list; it only has to play in some frame of the first
			// thirty.
			Assert.Contains('1', Enumerable.Range(0, 30).Select(i => { world.Run(""); return Firing(flipped)[2]; }));
			world.Run("wait 360");
			Assert.Equal("011", Firing(flipped).Substring(2));
			Assert.Equal(0, Mathf.DeltaAngle(flipped.GetComponent<Rigidbody2D>().rotation, 0), 0);
			Assert.Equal(4, flipped.transform.position.y, 0);
		}

		[Fact]
		public void FailedThrustersStayOffAndEnginesOffStopsAll()
		{
			craft.SetThrusterFailure(1);
			world.Run("wait 30");
			Assert.Equal("00000", Firing(craft));
			Assert.Equal(0, Sound(craft).pitch);
			Assert.True(craft.transform.position.y < 3.5f);
			craft.SetThrusterFailure(0);
			world.Run("wait 2");
			Assert.Equal("011", Firing(craft).Substring(2));

			craft.SetEngineStatus(false);
			// Checked before any frame runs, so turning the engines off stops the thrusters at
			// once.
			Assert.Equal("00000", Firing(craft));
			world.Run("wait 30");
			Assert.Equal("00000", Firing(craft));
			Assert.Equal(0, Sound(craft).volume);
		}

		[Fact]
		public void FailsafeFiresOnlyUpwardThrustersAfterItsWaitAndStartsOverWithTheEngines()
		{
			List<string> firing = Pinned(80, 320);
			// Frame 0 is skipped; frames 1 to 181 answer the 80 degree tilt with the clockwise
			// list only, 182 to 301 are 120 frames of lift-only failsafe, and from 302 the
			// correction starts again.
			Assert.All(firing.Skip(1).Take(181), f => Assert.Equal("10000", f));
			Assert.All(firing.Skip(182).Take(120), f => Assert.Equal("00011", f));
			Assert.All(firing.Skip(302), f => Assert.Equal("10000", f));

			craft.SetEngineStatus(false);
			world.Run("wait 2");
			craft.SetEngineStatus(true);
			firing = Pinned(80, 200);
			// After an engine restart the wait counts from zero again, so the failsafe is still
			// off at frame 180 and on by frame 190.
			Assert.All(firing.Skip(1).Take(180), f => Assert.Equal("10000", f));
			Assert.Equal("00011", firing[190]);
		}

		[Fact]
		public void AngleIsCorrectedTheShortWayRound()
		{
			// 350 is 10 short of a full turn, so counter-clockwise wins; 730 is 10 past two turns,
			// so clockwise does.
			Assert.StartsWith("01", Pinned(350, 2)[1]);
			Assert.StartsWith("10", Pinned(730, 2)[1]);
		}

		[Fact]
		public void SoundGroupCountsAFailedThrusterAsSilentAndAThrusterInTwoListsIsAnError()
		{
			PlutoThrustController prefab = Harness.Find<SpawnManager>().GetSpawnableInfoByPrefabID(30).prefab.GetComponent<PlutoThrustController>();
			prefab.cwThrusters = prefab.ccwThrusters = prefab.upsideDownThrusters = new ParticleSystem[0];
			prefab.thrustSoundGroups[0].thrusters = new[] { prefab.leftLiftThrusters[0], prefab.rightLiftThrusters[0] };
			prefab.liftMatcher = new NiSpeedMatcher.SpeedMatcher { maxOutput = 0, offset = 100 };
			PlutoThrustController c = Object.Instantiate(prefab);
			c.GetComponent<Rigidbody2D>().freezeRotation = true;
			Random.InitState(1);
			float chance = (Random.value + Random.value) / 2;
			// Reseeding to 1 hands the controller the same two random values whose mean set the
			// chance, which the assertion below shows leaves one thruster of the pair failed.
			Random.InitState(1);
			c.SetThrusterFailure(chance);
			c.SetEngineStatus(true);
			world.Run("wait 2");
			Assert.Single(c.thrustSoundGroups[0].thrusters, t => t.isPlaying);
			// The failed thruster counts as a silent member of the group, adding 0 to both
			// averages.
			Assert.Equal((2.5f + 0) / 2, Sound(c).pitch, 3);
			Assert.Equal((1.0f + 0) / 2, Sound(c).volume, 3);

			prefab.upsideDownThrusters = prefab.leftLiftThrusters;
			List<string> errors = new List<string>();
			Application.LogCallback note = (message, stackTrace, type) => errors.Add(type + " " + message);
			Application.logMessageReceived += note;
			Object.Instantiate(prefab);
			// The callback is removed straight after the instantiation so later log lines do not
			// reach errors.
			Application.logMessageReceived -= note;
			Assert.Contains(errors, e => e.StartsWith("Exception ArgumentException"));
		}
	}
}
