/*
 * Plays the World scene through key steps. Each test deletes the File A save and builds a new
 * Harness world. Near<T> picks the object of a type closest in x to a point and puts the player
 * 0.5 to its left at ground height 0.9, within reach of the next key. The tests use Z to jump, X
 * to pick up and throw, C to use and V for the backpack. Target records each damage callback with
 * its frame, so immediate and delayed hits can be told apart.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Uurnog;
using Xunit;

namespace Tests
{
	public class WorldTests
	{
		/// <summary>
		/// A destructable that notes the damage it takes.
		/// </summary>
		class Target : DestructableBase
		{
			/// <summary>
			/// Entries read like "now Blast 12": timing, damage type and frame number.
			/// </summary>
			public List<string> damage = new List<string>();
			protected override void OnDamageCallback(DamageType damageType) { damage.Add("now " + damageType + " " + Time.frameCount); }
			protected override void OnDelayedDamageCallback(DamageType damageType) { damage.Add("later " + damageType + " " + Time.frameCount); }
		}

		static Harness World()
		{
			// Removing the save keeps progress, such as the backpack unlock, from carrying over
			// between tests.
			File.Delete(Path.Combine(Application.persistentDataPath, "Uurnog (File A).json"));
			return new Harness("World");
		}

		static Player Player()
		{
			return Harness.Find<Player>();
		}

		static T Near<T>(float x) where T : Component
		{
			T found = Object.FindObjectsOfType<T>().OrderBy(t => Mathf.Abs(t.transform.position.x - x)).First();
			Player().rigidbody2D.position = new Vector2(found.transform.position.x - 0.5f, 0.9f);
			return found;
		}

		[Fact]
		public void PlayerWalksJumpsCarriesThrowsAndUsesTheBackpack()
		{
			Harness world = World();
			world.Run("wait 5", "hold RightArrow 30");
			Assert.InRange(Player().transform.position.x, 1.5f, 2.5f);
			world.Run("Z", "wait 10");
			Assert.True(Player().transform.position.y > 1.5f);
			world.Run("wait 90");
			Assert.Equal(0.9f, Player().transform.position.y, 1);

			Book book = Near<Book>(10);
			world.Run("X", "");
			Assert.Equal(Player().carryPoint.position.y, book.transform.position.y, 1);
			world.Run("V", "");
			// With the backpack still locked, V leaves the carried book in the world.
			Assert.True(book.gameObject.activeSelf);
			world.Run("X", "wait 30");
			Assert.True(book.transform.position.x > Player().transform.position.x + 1);
			world.Run("wait 90");
			Assert.Equal(0, book.rigidbody2D.velocity.x);

			Harness.Find<ProgressManager>().backpackUnlocked = true;
			// Walks back to the book wherever it landed; with the backpack unlocked, V stores it
			// and a second V brings it back to the carry point.
			Near<Book>(book.transform.position.x);
			world.Run("X", "", "V", "");
			Assert.False(book.gameObject.activeSelf);
			world.Run("V", "wait 2");
			Assert.True(book.gameObject.activeSelf);
			Assert.Equal(Player().carryPoint.position.x, book.transform.position.x, 1);
		}

		[Fact]
		public void CoinsPayThePlayerUpTo99()
		{
			Harness world = World();
			Near<Coin>(4);
			world.Run("X", "wait 2");
			Assert.Equal(98, Player().numberOfCoins);
			Assert.Single(Object.FindObjectsOfType<Explosion>());
			Near<Coin>(2);
			world.Run("X", "wait 2");
			Assert.Equal(99, Player().numberOfCoins);

			// Coins stop at 99: the third coin stays in the world, and using it with C only plays
			// the spark.
			Coin last = Near<Coin>(5.5f);
			world.Run("X", "wait 2");
			Assert.True(last != null);
			Assert.False(Harness.Find<ParticleSystem>("Coin Spark").isPlaying);
			world.Run("C");
			Assert.True(Harness.Find<ParticleSystem>("Coin Spark").isPlaying);
			Assert.Equal(99, Player().numberOfCoins);
		}

		[Fact]
		public void BombArmsCountsDownOnTheBeatAndExplodesOnce()
		{
			Harness world = World();
			Bomb bomb = Near<Bomb>(-4);
			BombModulationSource source = Harness.Find<BombModulationSource>();
			world.Run("X", "C", "");
			Assert.Matches("Bomb (Active|Dotted) 3", bomb.meshFilter.sharedMesh.name);
			// Sampled once per step for 60 steps, the countdown must show 3.5 at some step; after
			// 60 more steps it is below 3.
			Assert.Contains(3.5f, Enumerable.Range(0, 60).Select(i => { world.Run(""); return source.countdowns[bomb.GetInstanceID()]; }).ToList());
			world.Run("wait 60");
			Assert.True(source.countdowns[bomb.GetInstanceID()] < 3);
			// After PlayerUse(true), the bomb is destroyed within 200 steps and one explosion is
			// counted.
			bomb.PlayerUse(true);
			world.Run("wait 200");
			Assert.True(bomb == null);
			Assert.Equal(1, source.explosions);

			Bomb spiked = Near<Bomb>(-8);
			Assert.True(spiked.spikes.activeSelf);
			Assert.Equal("Spiked Bomb 3", spiked.meshFilter.sharedMesh.name);
		}

		[Fact]
		public void HealDisarmsAndRailExplodesOnTheNextFrameOnce()
		{
			Harness world = World();
			Bomb bomb = Near<Bomb>(-4);
			world.Run("X", "C", "wait 200");
			// The countdown is read as a whole number after 200 steps. Heal stops it there, so 200
			// more steps leave the plain mesh with that number.
			int count = (int)Harness.Find<BombModulationSource>().countdowns[bomb.GetInstanceID()];
			bomb.ApplyDamage(null, DestructableBase.DamageType.Heal, Vector3.zero, 0, null);
			world.Run("wait 200");
			Assert.Equal("Bomb " + count, bomb.meshFilter.sharedMesh.name);

			// Two Rail hits in one frame leave the bomb alive for that frame; it is gone two steps
			// later and explodes only once.
			bomb.ApplyDamage(Harness.Find<Zone>(), DestructableBase.DamageType.Rail, Vector3.zero, 0, null);
			bomb.ApplyDamage(Harness.Find<Zone>(), DestructableBase.DamageType.Rail, Vector3.zero, 0, null);
			Assert.True(bomb != null);
			world.Run("", "");
			Assert.True(bomb == null);
			Assert.Equal(1, Harness.Find<BombModulationSource>().explosions);
		}

		[Fact]
		public void ExplosionBlastsWhatIsInReachAfterItsDamageAtOnceAndLater()
		{
			Harness world = World();
			// The target sits at x 20 with a layer-9 area whose DestructArea passes hits on to it;
			// the blast effect is taken from the Bomb prefab.
			Target target = Host.Scenes.Add<Target>("Target", null, 20, 0);
			BoxCollider2D area = Host.Scenes.Add<BoxCollider2D>("Target Area", target);
			area.gameObject.layer = 9;
			area.gameObject.AddComponent<DestructArea>().destructable = target;
			Explosion blast = Harness.Find<SpawnManager>().spawnables.Select(s => s.prefab).OfType<Bomb>().First().explosionEffect;

			Explosion.Create(blast, Harness.Find<Zone>(), new Vector3(24, 0, 0), Color.white);
			Explosion.Create(blast, Harness.Find<Zone>(), new Vector3(22, 0, 0), Color.white, null, target);
			Explosion.Create(blast, Harness.Find<Zone>(), new Vector3(22, 0, 0), Color.white);
			int frame = Time.frameCount;
			// Across the three blasts, the target must take exactly one immediate hit in the frame
			// they were made and one delayed hit in the next.
			world.Run("", "");
			Assert.Equal(new[] { "now Blast " + frame, "later Blast " + (frame + 1) }, target.damage);
		}

		[Fact]
		public void BooksOpenCloseUnlockTheBackpackAndSaveOnce()
		{
			Harness world = World();
			GameObject page = Harness.Find<Text>("Book Page").gameObject;
			Near<Book>(10);
			world.Run("X", "C");
			Assert.True(page.activeSelf);
			Assert.Equal("It was a dark and stormy night.", Harness.Find<Text>("Book Page").text);
			world.Run("", "C");
			Assert.False(page.activeSelf);
			world.Run("", "C", "", "X", "");
			Assert.False(page.activeSelf);

			Book unlocking = Near<Book>(7);
			Assert.True(unlocking.unlockEffect.isPlaying);
			// Opening the unlocking book logs nothing itself; the delayed save logs once on the
			// next step and stops the unlock effect.
			Assert.Equal("", world.Run("X", "C"));
			Harness.Find<SaveManager>().SaveProgressDelayed(false, false, "Again.");
			Assert.Equal("Log: Progress saved: Again.\n", world.Run(""));
			Assert.False(unlocking.unlockEffect.isPlaying);
			world.Run("V", "");
			Assert.False(page.activeSelf);

			// A new world reads the save back, so the unlock persists; F10 then logs a line
			// listing Zone A.
			new Harness("World");
			Assert.True(Harness.Find<ProgressManager>().backpackUnlocked);
			Assert.Contains("Log: {0:Zone A} {3:Zone A} ", new Harness("World").Run("F10"));
		}
	

		[Fact]
		public void NonPlayerCarriersTakeCoinsAndCloseBooks()
		{
			Harness world = World();
			HumanBase human = Host.Scenes.Add<HumanBase>("Human", null, 30, 5);
			// The bare HumanBase is given a rigidbody, and its own transform as carry point,
			// before it carries anything.
			human.rigidbody2D = human.gameObject.AddComponent<Rigidbody2D>();
			human.carryPoint = human.transform;
			human.Carry(Near<Coin>(4));
			world.Run("wait 2");
			Assert.Equal(98, human.numberOfCoins);

			Book book = Near<Book>(10);
			world.Run("X", "C");
			Assert.True(Harness.Find<Text>("Book Page").gameObject.activeSelf);
			// Another carrier taking the open book closes its page.
			human.Carry(book);
			world.Run("");
			Assert.False(Harness.Find<Text>("Book Page").gameObject.activeSelf);
		}
	}
}
