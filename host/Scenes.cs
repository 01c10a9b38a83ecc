/*
 * Builds scenes in code the way a scene file would lay them out. Get maps a scene name to its
 * build method, and both builds start with Core, which creates the shared managers and sets the
 * static canvas. Add is how every object here is made, with a name, an optional parent and a local
 * position. Launcher adds a launch manager with dropdowns and a Launch button; World adds sound,
 * menu, tools, HUD, books and zones, then hands a new SpawnManager and zone to Level. Prefab and
 * Spawn connect prefabs to spawners through prefabID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
		/// <summary>
		/// Set by Core and used by World for the book page, so Core must run first in each build.
		/// </summary>
		static Transform canvas;

		public static Action Get(string scene)
		{
			// An unknown name returns null, which Load reports as false.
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
			// Passing false for worldPositionStays keeps x and y local to the parent; a null
			// parent puts the object at the scene root.
			gameObject.transform.SetParent(parent == null ? null : parent.transform, false);
			gameObject.transform.localPosition = new Vector3(x, y, 0);
			// Returns the component the new object already has, as with the Transform every
			// GameObject carries, and adds one otherwise, so Add<Transform> makes an empty named
			// object.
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

			canvas = Add<Transform>("Canvas");
			DebugFeedManager feed = Add<DebugFeedManager>("DebugFeedManager", managers);
			feed.preferencecSelector = preferences;
			feed.feedText = Add<Text>("FeedText", canvas);
			feed.fpsInfo = Add<Text>("FpsInfo", canvas);
			feed.typeColors = new Color32[] { Color.red, new Color(1, 0, 1), Color.yellow, Color.white, Color.red };

			Add<SettingsManager>("SettingsManager", managers);
			LocalizationManager localization = Add<LocalizationManager>("LocalizationManager", managers);
			// Reads Localization.tsv from the program's base directory; File.ReadAllText throws if
			// the file is missing, which stops the build.
			localization.spreadsheet = new TextAsset { name = "Localization", text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Localization.tsv")) };
			localization.fonts = new List<Font> { new Font { name = "Plain Sans" }, new Font { name = "Plain Serif" } };
			return managers;
		}

		/// <summary>
		/// The launcher screen: the settings' dropdowns, the language list and the Launch button.
		/// </summary>
		static void Launcher()
		{
			Transform managers = Core();
			LaunchManager launch = Add<LaunchManager>("LaunchManager", managers);
			Transform screen = Add<Transform>("Launcher Screen");
			launch.resolution = Dropdown("Resolution", screen, launch);
			launch.displayMode = Dropdown("Display Mode", screen, launch, "Launcher/Fullscreen", "Launcher/Borderless", "Launcher/Windowed");
			launch.antialiasing = Dropdown("Anti-aliasing", screen, launch, "Launcher/Off", "Launcher/2x", "Launcher/4x", "Launcher/8x");
			launch.bloom = Dropdown("Bloom", screen, launch, "Launcher/Off", "Launcher/Low", "Launcher/High");
			launch.vsync = Dropdown("VSync", screen, launch, "Launcher/Off", "Launcher/On");
			launch.controllerVibration = Dropdown("Vibration", screen, launch, "Launcher/Off", "Launcher/On");

			// The explicit null reaches keys as a null array rather than an array holding null, so
			// this dropdown gets no LocalizedDropdown. Resolution passes no keys, an empty array,
			// and so gets one with applyFontOnly set.
			launch.language = Dropdown("Language", screen, launch, null);
			// The caption shows the chosen language's own name, as the items do, from the index
			// text that the dropdown writes into a child of it.
			Text caption = launch.language.captionText;
			// The new child becomes the caption that the dropdown writes the index text into. The
			// old caption, now carrying a LocalizedLanguageOption, takes that child as its master.
			launch.language.captionText = Add<Text>("Language Label Index", caption);
			launch.language.captionText.fontSize = 20;
			caption.gameObject.AddComponent<LocalizedLanguageOption>().master = launch.language.captionText;
			for (int i = 0; i < 2; ++i)
			{
				// Child 1 of the dropdown is its Template, since Dropdown adds the Label first.
				// Each item shows its index, 0 or 1, and gets a child whose
				// LocalizedLanguageOption takes the item as master.
				Text item = Add<Text>("Language Item " + i, launch.language.transform.GetChild(1));
				item.text = i.ToString();
				item.fontSize = 20;
				Add<Text>("Language Item " + i + " Name", item).gameObject.AddComponent<LocalizedLanguageOption>().master = item;
			}

			Add<Button>("Launch", screen).onClick.AddListener(launch.OnLaunch);
		}

		/// <summary>
		/// A dropdown with its caption and its hidden item template. With keys, the options are
		/// those localized texts; with none, only their font is localized.
		/// </summary>
		static Dropdown Dropdown(string name, Transform parent, LaunchManager launch, params string[] keys)
		{
			Dropdown dropdown = Add<Dropdown>(name, parent);
			dropdown.captionText = Add<Text>(name + " Label", dropdown);
			dropdown.captionText.fontSize = 20;
			Text item = Add<Text>(name + " Item Label", Add<Transform>(name + " Template", dropdown));
			// The hidden object is the item's parent, the Template.
			item.transform.parent.gameObject.SetActive(false);
			if (keys != null)
			{
				LocalizedDropdown localized = dropdown.gameObject.AddComponent<LocalizedDropdown>();
				localized.label = dropdown.captionText;
				localized.templateLabel = item;
				localized.options = keys;
				localized.applyFontOnly = keys.Length == 0;
			}
			// The chosen index is ignored; every change only calls OnChangeSetting.
			dropdown.onValueChanged.AddListener(value => launch.OnChangeSetting());
			return dropdown;
		}

		static void World()
		{
			Transform managers = Core();
			Sound(managers);
			PauseMenu(managers);
			Add<DebugManager>("DebugManager", managers);
			LayerManager layers = Add<LayerManager>("LayerManager", managers);
			// The masks are 256 for ground, 512 for destruct areas, 1024 for pickupables, and 2048
			// for both human and player colliders.
			layers.tilemaps = 1 << GroundLayer;
			layers.destructAreas = 1 << DestructAreaLayer;
			layers.pickupables = 1 << PickupableLayer;
			layers.humanColliders = layers.playerColliders = 1 << HumanLayer;
			Add<ModeManager>("ModeManager", managers);
			Add<Camera>("Main Camera").gameObject.AddComponent<CameraVolumeRolloff>();

			ModalUtilityManager tools = Add<ModalUtilityManager>("ModalUtilityManager", managers);
			tools.zoneEditor = Add<ZoneEditor>("ZoneEditor", tools);
			tools.spawnerEditor = Add<SpawnerEditor>("SpawnerEditor", tools);
			tools.tilemapResizer = Add<TilemapResizer>("TilemapResizer", tools);
			tools.tilemapPainter = Add<TilemapPainter>("TilemapPainter", tools);
			tools.tilemapSelector = Add<TilemapSelector>("TilemapSelector", tools);

			HUDManager hud = Add<HUDManager>("HUDManager", managers);
			// The HUD root is a bare GameObject, not made through Add, and has no parent.
			hud.hudRoot = new GameObject("HUD");
			hud.heartDisplay = Add<HeartsDisplay>("HeartsDisplay", hud.hudRoot.transform);
			hud.coinDisplay = Add<CoinDisplay>("CoinDisplay", hud.hudRoot.transform);
			hud.backpackDisplay = Add<BackpackDisplay>("BackpackDisplay", hud.hudRoot.transform);
			hud.itemGuideDisplay = Add<ItemGuideDisplay>("ItemGuideDisplay", hud.hudRoot.transform);
			hud.stackDisplay = Add<StackDisplay>("StackDisplay", hud.hudRoot.transform);

			hud.coinDisplay.failedUseSpark = Add<ParticleSystem>("Coin Spark", hud.coinDisplay);

			Add<SingletonManager>("SingletonManager", managers);
			Add<ProgressManager>("ProgressManager", managers);
			Add<SaveManager>("SaveManager", managers);
			BookManager books = Add<BookManager>("BookManager", managers);
			// Uses the canvas that Core set.
			books.pageText = Add<Text>("Book Page", canvas);
			books.page = books.pageText.gameObject;
			books.page.SetActive(false);

			ZoneManager zoneManager = Add<ZoneManager>("ZoneManager", managers);
			zoneManager.zoneRoot = Add<Transform>("Zones");
			// Runs last, after the HUD exists, since Dog looks up the HUDManager.
			Level(Add<SpawnManager>("SpawnManager", managers), Add<Zone>("Zone A", zoneManager.zoneRoot));
		}

		/// <summary>
		/// Makes the object a prefab that the spawners of the zone find under prefabID.
		/// </summary>
		static void Prefab(SpawnManager spawnManager, int prefabID, SpawnableBase prefab)
		{
			Engine.MakePrefab(prefab);
			// The list starts empty when null, and each call builds a new array with the entry at
			// the end; ids are not checked for duplicates.
			spawnManager.spawnables = (spawnManager.spawnables ?? new SpawnManager.SpawnableInfo[0]).Append(new SpawnManager.SpawnableInfo { prefabID = prefabID, prefab = prefab }).ToArray();
		}

		static Spawner Spawn(Zone zone, string name, Configuration configuration, float x, float y)
		{
			// The position is local to the zone.
			Spawner spawner = Add<Spawner>(name, zone, x, y);
			spawner.configuration = configuration;
			return spawner;
		}
	}
}
