/*
 * Plays the World scene's dog against the player: leashing and following, the second player's join
 * window and controls, barking at targets and at the player, jump grace after leaving the ground,
 * and bark animation frames. Private fields and methods are reached through reflection. Watch
 * gathers, for each frame, the clip names of all playing audio sources followed by the dog's mesh
 * name, so sounds and animation frames are asserted from one list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Uurnog;
using Xunit;
using static Uurnog.Doggy;

namespace Tests
{
	public class DogTests
	{
		/// <summary>
		/// A destructable stub that appends each damage type it receives, so the order of hits can
		/// be compared as text.
		/// </summary>
		class Target : DestructableBase
		{
			public string damage = "";
			protected override void OnDamageCallback(DamageType damageType) { damage += damageType + " "; }
		}

		const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
		readonly Harness world = new Harness("World");

		static Doggy Dog() { return Harness.Find<Doggy>(); }
		static Player Player() { return Harness.Find<Player>(); }
		static bool Exists(string name) { return Object.FindObjectsOfType<Transform>().Any(t => t.name == name); }
		static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, Hidden).GetValue(o); }
		static float FloatA() { return Field<Configuration>(Dog(), "configuration").floatA; }
		static bool Usable() { return (bool)typeof(Doggy).GetMethod("OnIsUsableByPlayer", Hidden).Invoke(Dog(), null); }
		static float BulletSpeed() { return Field<Vector2>(Object.FindObjectsOfType<Bullet>().Last(), "velocity").x; }

		List<string> Watch(int frames, string keys = "")
		{
			return Enumerable.Range(0, frames).SelectMany(i => { world.Run(keys); return Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).Append(Dog().meshFilter.sharedMesh.name).ToList(); }).ToList();
		}

		void Leash()
		{
			// Half a unit right of the dog; X brings up the use hint and C acts on it, as the
			// first test checks step by step.
			Player().rigidbody2D.position = new Vector2(Dog().transform.position.x + 0.5f, 0.9f);
			world.Run("X", "C");
		}

		[Fact]
		public void PlayerLeashesTheDogWhichFollowsUntilUnleashedOrStored()
		{
			UnityEngine.UI.Text hint = Harness.Find<UnityEngine.UI.Text>("Use Text");
			Player().rigidbody2D.position = new Vector2(Dog().transform.position.x + 0.5f, 0.9f);
			world.Run("X");
			Assert.Equal((true, "C: Leash"), (hint.gameObject.activeSelf, hint.text));
			world.Run("C");
			Assert.True(Dog().IsLeashAttached() && Player().IsLeashAttached());
			Assert.Equal(Vector3.up, Harness.Find<Transform>("Join Sticker").localPosition);
			Assert.Contains("Leash", Watch(1));
			world.Run("X", "wait 90");
			Assert.False(hint.gameObject.activeSelf);
			List<string> seen = Watch(150, "RightArrow");
			Assert.InRange(Player().transform.position.x - Dog().transform.position.x, 0, 1.6f);
			Assert.Contains("Gun Dog Run 2", seen);
			Assert.Contains("Footstep", seen);
			Assert.Contains("Gun Dog Closing Eyes Tail Up", Watch(100));

			Leash();
			// Running Leash again on a leashed dog takes the leash off and spawns the timeout
			// effect.
			world.Run("", "wait 2");
			Assert.False(Dog().IsLeashAttached() || Player().IsLeashAttached());
			Assert.True(Exists("Dog Timeout(Clone)"));

			Harness.Find<ProgressManager>().backpackUnlocked = true;
			world.Run("C", "");
			Player().leash = null;
			Assert.False(Usable());
			Assert.Equal(1, FloatA());
			world.Run("V", "wait 2");
			Assert.Equal(0, FloatA());
		}

		[Fact]
		public void DogKeysJoinPlayerTwoWhoMovesJumpsAndBarksUntilTheLeashGoes()
		{
			Leash();
			// joinWindow times 60 frames plus two more lands the W press after the window has
			// closed.
			world.Run("wait " + (int)(Dog().joinWindow * 60), "wait 2", "W");
			Assert.False(Dog().player2joined || Exists("Join Sticker"));
			Assert.True(Exists("Dog Timeout(Clone)"));
			// A second leash reopens the window, and W inside it joins player two.
			world.Run("C", "", "C", "W", "");
			Assert.True(Dog().player2joined && Exists("Dog Join(Clone)") && !Exists("Join Sticker"));
			world.Run("wait 80", "hold D 20", "wait 40");
			Assert.InRange(Dog().transform.position.x, -10, -8);
			world.Run("W");
			Assert.Equal(14, Dog().rigidbody2D.velocity.y);
			world.Run("S");
			Assert.Equal(1, Harness.Find<GunModulationSource>().shots);
			Object.Destroy(Dog().GetAttachedLeash().gameObject);
			world.Run("wait 2");
			Assert.False(Dog().player2joined);
		}

		[Fact]
		public void BarkPuffsAndHurtsWhatIsInTheBoxAheadAndShootsTheFirst()
		{
			// Only the target at -11 is expected to be hit; those at -13 and -9 lie outside the
			// bark's box.
			Target[] targets = new[] { -11f, -13f, -9f }.Select(x => Host.Scenes.Add<Target>("Target", null, x, 0.35f)).ToArray();
			foreach (Target target in targets)
			{
				target.gameObject.layer = 9;
				target.gameObject.AddComponent<DestructArea>().destructable = target;
				target.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.2f;
			}
			Player().rigidbody2D.position = new Vector2(-10.2f, 0.9f);
			world.Run("wait 2");
			Dog().rigidbody2D.velocity = new Vector2(5, 0);
			Dog().Bark(BarkType.Bark);
			Assert.Equal(18, BulletSpeed());
			// The player stands close but is immune, so the bark leaves its velocity unchanged.
			Assert.Equal(0, Player().rigidbody2D.velocity.x);
			Assert.True(Dog().barkParticleSystem.isPlaying);
			world.Run("wait 10");
			Assert.Equal(new[] { "Puff Hurt Rail ", "", "" }, targets.Select(t => t.damage));

			Dog().variations[1].playerDamageImmunity = false;
			world.Run("wait 20");
			Dog().Bark(BarkType.Bark);
			// Without immunity the same bark pushes the player toward +x.
			Assert.True(Player().rigidbody2D.velocity.x > 0);
			world.Run("wait 30");
			Dog().variations[1].playerDamageImmunity = true;
			Player().Carry(Dog());
			Player().rigidbody2D.velocity = new Vector2(-5, 0);
			Dog().Bark(BarkType.Bark);
			// Carried by a player moving at -5, the bark's bullet leaves at 12 rather than the 18
			// seen with the dog's own velocity of 5.
			Assert.Equal(12, BulletSpeed());
		}

		[Fact]
		public void GenerousGroundLastsAFewFixedStepsAfterLeavingIt()
		{
			world.Run("wait 2");
			Dog().rigidbody2D.position += Vector2.up;
			// Two frames after being lifted a unit, the dog still counts as grounded and gets the
			// full jump speed of 14.
			world.Run("", "");
			Dog().Jump();
			Assert.Equal(14, Dog().rigidbody2D.velocity.y);
			world.Run("wait 10");
			Dog().Jump();
			// Ten frames later the grace is gone and Jump no longer reaches that speed.
			Assert.True(Dog().rigidbody2D.velocity.y < 14);
		}

		[Fact]
		public void BarksShowTheirFramesAndWaitUntilTheyEnd()
		{
			Dog().GetComponent<EyeAnimator>().closedTime = 0;
			foreach ((BarkType type, string frames) in new[] { (BarkType.Bark, "0 1 0 -"), (BarkType.Ruff, "0 -"), (BarkType.Whine, "- 0 -") })
			{
				Dog().Bark(type);
				// The Ruff sent during the first bark must not cut it short, so each frame string
				// lists only the first bark's frames.
				Dog().Bark(BarkType.Ruff);
				List<string> seen = Watch(30);
				// Standing becomes -, other dog meshes keep the text after their 13-character
				// prefix, and repeats of one frame in a row are merged before comparing.
				List<string> meshes = seen.Where(n => n.StartsWith("Gun")).Select(n => n == "Gun Dog Standing" ? "-" : n.Substring(13)).ToList();
				Assert.Equal(frames, string.Join(" ", meshes.Where((n, i) => i == 0 || meshes[i - 1] != n)));
				Assert.Contains(type.ToString(), seen);
			}
		}
	}
}
