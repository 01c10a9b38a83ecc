using System;
using UnityEngine;
using UnityEngine.UI;
using Uurnog;

namespace Host
{
	/// <summary>
	/// Builds the scenes as a Unity scene file would: objects, components and inspector values.
	/// </summary>
	public static partial class Scenes
	{
		public static Action Get(string scene)
		{
			switch (scene)
			{
				case "Launcher": return Launcher;
				case "World": return World;
				default: return null;
			}
		}

		public static T Add<T>(string name, Component parent = null, float x = 0, float y = 0) where T : Component
		{
			GameObject gameObject = new GameObject(name);
			gameObject.transform.SetParent(parent == null ? null : parent.transform, false);
			gameObject.transform.localPosition = new Vector3(x, y, 0);
			return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
		}

		/// <summary>
		/// The managers that every scene has: initialization, function keys and the debug feed.
		/// </summary>
		static Transform Core()
		{
			Transform managers = Add<Transform>("Managers");
			PreferenceSelector preferences = Add<PreferenceSelector>("Preferences", managers);
			Add<InitializationManager>("InitializationManager", managers).preferenceSelector = preferences;
			Add<FunctionInputManager>("FunctionInputManager", managers);

			Transform canvas = Add<Transform>("Canvas");
			DebugFeedManager feed = Add<DebugFeedManager>("DebugFeedManager", managers);
			feed.preferencecSelector = preferences;
			feed.feedText = Add<Text>("FeedText", canvas);
			feed.fpsInfo = Add<Text>("FpsInfo", canvas);
			feed.typeColors = new Color32[] { Color.red, new Color(1, 0, 1), Color.yellow, Color.white, Color.red };
			return managers;
		}

		static void Launcher()
		{
			Core();
		}

		static void World()
		{
			Transform managers = Core();
			Add<DebugManager>("DebugManager", managers);
			Add<LayerManager>("LayerManager", managers);
			Add<ModeManager>("ModeManager", managers);
			Add<Camera>("Main Camera");

			ModalUtilityManager tools = Add<ModalUtilityManager>("ModalUtilityManager", managers);
			tools.zoneEditor = Add<ZoneEditor>("ZoneEditor", tools);
			tools.spawnerEditor = Add<SpawnerEditor>("SpawnerEditor", tools);
			tools.tilemapResizer = Add<TilemapResizer>("TilemapResizer", tools);
			tools.tilemapPainter = Add<TilemapPainter>("TilemapPainter", tools);
			tools.tilemapSelector = Add<TilemapSelector>("TilemapSelector", tools);

			HUDManager hud = Add<HUDManager>("HUDManager", managers);
			hud.hudRoot = new GameObject("HUD");
			hud.heartDisplay = Add<HeartsDisplay>("HeartsDisplay", hud.hudRoot.transform);
			hud.coinDisplay = Add<CoinDisplay>("CoinDisplay", hud.hudRoot.transform);
			hud.backpackDisplay = Add<BackpackDisplay>("BackpackDisplay", hud.hudRoot.transform);
			hud.itemGuideDisplay = Add<ItemGuideDisplay>("ItemGuideDisplay", hud.hudRoot.transform);
			hud.stackDisplay = Add<StackDisplay>("StackDisplay", hud.hudRoot.transform);

			SpawnManager spawnManager = Add<SpawnManager>("SpawnManager", managers);
			spawnManager.spawnables = new[]
			{
				Prefab(1, Add<HumanBase>("Human")),
				Prefab(2, Add<RegularDoor>("Door")),
			};

			ZoneManager zoneManager = Add<ZoneManager>("ZoneManager", managers);
			zoneManager.zoneRoot = Add<Transform>("Zones");
			Zone zone = Add<Zone>("Zone A", zoneManager.zoneRoot);
			Spawn(zone, "Human Spawner", new Configuration { prefabID = 1, variation = 0 }, 0, 0);
			Spawn(zone, "Door Spawner", new Configuration { prefabID = 2, floatA = 3, floatB = 1 }, 12, 0);
		}

		static SpawnManager.SpawnableInfo Prefab(int prefabID, SpawnableBase prefab)
		{
			Engine.MakePrefab(prefab);
			return new SpawnManager.SpawnableInfo { prefabID = prefabID, prefab = prefab };
		}

		static Spawner Spawn(Zone zone, string name, Configuration configuration, float x, float y)
		{
			Spawner spawner = Add<Spawner>(name, zone, x, y);
			spawner.configuration = configuration;
			return spawner;
		}
	}
}
