/*
 * Builds the World level: a ground strip, shared effects, five prefabs with ids 1 to 5 and their
 * spawners, then the craft, dog and Uurnog parts. Body gives every spawnable the same makeup: a
 * Rigidbody2D, a box collider on a layer, a MeshFilter, a GroundController and a child
 * DestructArea on layer 9. Callers then pick up those added components with GetComponent. Grounded
 * supplies a ground controller masked to the ground layer, and Effect and Meshes make named effect
 * prefabs and four-frame mesh sets.
 */
using DravaVia;
using UnityEngine;
using Uurnog;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Layer numbers are used both for objects and, shifted into bit masks, for the
		/// LayerManager and the ground controllers.
		/// </summary>
		const int GroundLayer = 8, DestructAreaLayer = 9, PickupableLayer = 10, HumanLayer = 11;

		/// <summary>
		/// The zone's spawners over one ground, each reachable from the player's start.
		/// </summary>
		static void Level(SpawnManager spawnManager, Zone zone)
		{
			// The ground is 400 wide and 1 high, centered at y -0.5, so its top lies at y 0.
			// Spawners set each body's y to half its height, e.g. the 1.8-high player at 0.9 and
			// the 0.5-high coin at 0.25.
			BoxCollider2D ground = Add<BoxCollider2D>("Ground", null, 0, -0.5f);
			ground.size = new Vector2(400, 1);
			ground.gameObject.layer = GroundLayer;

			Explosion pickup = Effect("Coin Pickup", 0);
			Explosion blast = Effect("Bomb Explosion", 3);

			Player player = Body<Player>("Player", 0.8f, 1.8f, HumanLayer);
			player.carryPoint = Add<Transform>("Carry Point", player, 0, 1.4f);
			player.groundController = player.GetComponent<GroundController>();

			Coin coin = Body<Coin>("Coin", 0.5f, 0.5f, PickupableLayer);
			coin.groundController = coin.GetComponent<GroundController>();
			coin.meshFilter = coin.GetComponent<MeshFilter>();
			coin.pickupEffect = pickup;
			// Variation 0 is worth 1 and variation 1 worth 98; the Coin 98 spawner sets variation
			// 1.
			coin.variations = new[]
			{
				new Coin.Variation { sprite = new Mesh { name = "Coin 1" }, value = 1, color = Color.yellow },
				new Coin.Variation { sprite = new Mesh { name = "Coin 98" }, value = 98, color = Color.red },
			};

			Bomb bomb = Body<Bomb>("Bomb", 0.6f, 0.6f, PickupableLayer);
			bomb.groundController = bomb.GetComponent<GroundController>();
			bomb.meshFilter = bomb.GetComponent<MeshFilter>();
			bomb.spikes = Add<Transform>("Spikes", bomb).gameObject;
			// Spikes start hidden; the spiked spawner sets spikes in its configuration.
			bomb.spikes.SetActive(false);
			bomb.inactiveSprites = Meshes("Bomb");
			bomb.activeSprites = Meshes("Bomb Active");
			bomb.dottedSprites = Meshes("Bomb Dotted");
			bomb.spikedInactiveSprites = Meshes("Spiked Bomb");
			bomb.spikedActiveSprites = Meshes("Spiked Bomb Active");
			bomb.spikedDottedSprites = Meshes("Spiked Bomb Dotted");
			bomb.armSFX = OneClipBleep("Arm", 0.3f);
			bomb.countdownSFX = new Bleep { name = "Count", clips = new[] { Clip("Count 0", 0.2f), Clip("Count 1", 0.2f), Clip("Count 2", 0.2f), Clip("Count 3", 0.2f) } };
			bomb.explosionEffect = blast;

			Book book = Body<Book>("Book", 0.6f, 0.4f, PickupableLayer);
			book.groundController = book.GetComponent<GroundController>();
			book.meshFilter = book.GetComponent<MeshFilter>();
			book.unlockEffect = Add<ParticleSystem>("Sparkle", book);
			book.openBleep = OneClipBleep("Open", 0.2f);
			book.closeBleep = OneClipBleep("Close", 0.2f);
			book.unlockBackpackSparkle = OneClipBleep("Unlock", 0.5f);
			book.variations = new[]
			{
				new Book.Variation { unlocksBackpack = true, sprite = new Mesh { name = "Backpack Book" } },
				new Book.Variation { sprite = new Mesh { name = "Book" } },
			};

			// These ids are the ones the spawners below and the Uurnog bomb spawner refer to.
			Prefab(spawnManager, 1, player);
			Prefab(spawnManager, 2, Add<RegularDoor>("Door"));
			Prefab(spawnManager, 3, coin);
			Prefab(spawnManager, 4, bomb);
			Prefab(spawnManager, 5, book);

			Spawn(zone, "Player Spawner", new Configuration { prefabID = 1 }, 0, 0.9f);
			Spawn(zone, "Door Spawner", new Configuration { prefabID = 2, floatA = 3, floatB = 1 }, 14, 0);
			Spawn(zone, "Coin 1 Spawner", new Configuration { prefabID = 3 }, 2, 0.25f);
			Spawn(zone, "Coin 98 Spawner", new Configuration { prefabID = 3, variation = 1 }, 4, 0.25f);
			Spawn(zone, "Coin 1 Spawner", new Configuration { prefabID = 3 }, 5.5f, 0.25f);
			Spawn(zone, "Bomb Spawner", new Configuration { prefabID = 4, floatB = 3 }, -4, 0.3f);
			Spawn(zone, "Spiked Bomb Spawner", new Configuration { prefabID = 4, floatB = 3, spikes = true }, -8, 0.3f);
			Spawn(zone, "Backpack Book Spawner", new Configuration { prefabID = 5, stringA = "Press V to put what you carry into the backpack." }, 7, 0.2f);
			Spawn(zone, "Book Spawner", new Configuration { prefabID = 5, variation = 1, stringA = "It was a dark and stormy night." }, 10, 0.2f);
			// These run after the five registrations and append their own prefabs (30, 10, 20 and
			// 21) to the same spawnables list.
			Craft(spawnManager, zone);
			Dog(spawnManager, zone);
			Uurnog(spawnManager, zone);
		}

		/// <summary>
		/// A spawnable with a body, a collider on its layer, a mesh, a ground controller, and a
		/// destruct area through which damage reaches it.
		/// </summary>
		static T Body<T>(string name, float width, float height, int layer) where T : DestructableBase
		{
			T spawnable = Add<T>(name);
			spawnable.gameObject.layer = layer;
			spawnable.rigidbody2D = spawnable.gameObject.AddComponent<Rigidbody2D>();
			BoxCollider2D collider = spawnable.gameObject.AddComponent<BoxCollider2D>();
			collider.size = new Vector2(width, height);
			spawnable.gameObject.AddComponent<MeshFilter>();
			// Adds the GroundController that callers fetch back with GetComponent.
			Grounded(spawnable, collider);
			// The destruct area is a child box of the same size on layer 9 that points back at its
			// spawnable.
			BoxCollider2D area = Add<BoxCollider2D>("Destruct Area", spawnable);
			area.size = collider.size;
			area.gameObject.layer = DestructAreaLayer;
			area.gameObject.AddComponent<DestructArea>().destructable = spawnable;
			return spawnable;
		}

		/// <summary>
		/// A ground controller that keeps the spawnable's body on the ground by that collider.
		/// </summary>
		static GroundController Grounded(DestructableBase spawnable, Collider2D collider)
		{
			GroundController groundController = spawnable.gameObject.AddComponent<GroundController>();
			groundController.body = spawnable.rigidbody2D;
			groundController.bodyCollider = collider;
			// A mask of layer 8 only: 1 << 8 = 256.
			groundController.groundLayers = 1 << GroundLayer;
			return groundController;
		}

		static Explosion Effect(string name, float blastRadius)
		{
			Explosion explosion = Add<Explosion>(name);
			explosion.particles = explosion.gameObject.AddComponent<ParticleSystem>();
			explosion.blastRadius = blastRadius;
			// The effect is made a prefab only after its fields are set, and the returned object
			// is what owners store as their effect.
			Engine.MakePrefab(explosion);
			return explosion;
		}

		static Mesh[] Meshes(string name)
		{
			Mesh[] meshes = new Mesh[4];
			for (int i = 0; i < meshes.Length; ++i)
				meshes[i] = new Mesh { name = name + " " + i };
			return meshes;
		}
	}
}
