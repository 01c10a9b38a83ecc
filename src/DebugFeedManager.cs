/*
 * Shows Unity log messages and colored special messages as a timed on-screen feed, with an FPS
 * readout and two developer key actions. Awake subscribes HandleLog to Unity's log event.
 * HandleLog filters each message by the preferences and mode, colors it, and passes it to Add,
 * which keeps at most maxItems entries and rebuilds the text. Update ages entries and drops
 * expired ones, toggles the shared hideLogs flag, and lists humans by variation through Debug.Log,
 * so that list comes back through HandleLog. After the first assert or exception, Unity log
 * messages are ignored, while LogSpecial still adds entries.
 */
using UnityEngine;
using System.Collections.Generic;
using DravaVia;
using System.Linq;
using System.Text;

namespace Uurnog
{
	public class DebugFeedManager : OctopusManagerBase
	{
		private InitializationManager initializationManager;
		private FunctionInputManager functionInputManager;
		public PreferenceSelector preferencecSelector;
		private DebugFeedPreferences preferences;

		/// <summary>
		/// Update steps one entry per frame and wraps after the last, so the prefix visibly moves
		/// while frames are being rendered.
		/// </summary>
		private readonly string[] fpsAnimation = new string[]
		{
			"¯`·.,.·´",
			"`·.,.·´¯",
			"·.,.·´¯`",
			".,.·´¯`·",
			",.·´¯`·.",
			".·´¯`·.,",
			"·´¯`·.,.",
			"´¯`·.,.·",
		};
		private int fpsAnimationFrame;

		public string[] convertWarningToLogPrefixes = new string[]
		{
			"Joystick disconnected",
		};

		public UnityEngine.UI.Text feedText;
		public UnityEngine.UI.Text fpsInfo;

		public UnityEngine.Color32[] typeColors; // Error, Assert, Warning, Log, Exception
		public float timeVisible = 6.0f;
		public float exceptionTimeVisible = 30.0f;
		public int maxItems = 16;

		public UnityEngine.Color32 specialColor = Color.green;

		public UnityEngine.Camera debugCamera;
		public UnityEngine.Transform minigamePositioner;

		/// <summary>
		/// Oldest first: Add appends at the end and trims from index 0.
		/// </summary>
		private List<Status> feed = new List<Status>();

		/// <summary>
		/// Set by the first assert or exception and never cleared here, so HandleLog ignores every
		/// later message.
		/// </summary>
		private bool stop;

		public override void OnAwake()
		{

		}
		/// <summary>
		/// Runs in Unity's Awake, not OnAwake; preferencecSelector must be assigned, and both
		/// managers must be reachable through Octopus by now.
		/// </summary>
		void Awake()
		{
			initializationManager = Octopus.GetManager<InitializationManager>();
			functionInputManager = Octopus.GetManager<FunctionInputManager>();

			preferences = preferencecSelector.GetPreferences().debugFeedPreferences;

			RefreshText();
			// OnDestroy removes this handler again, so the event does not keep calling a destroyed
			// feed.
			Application.logMessageReceived += HandleLog;

			fpsInfo.gameObject.SetActive(preferences.fpsInfo);
		}

		void OnDestroy()
        {
			Application.logMessageReceived -= HandleLog;
		}

        /// <summary>
        /// Example: with maxItems 16 and 16 entries shown, adding one removes the oldest and leaves
        /// 16.
        /// </summary>
        void Add(Status status)
		{
			feed.Add(status);

			// Trim excess
			while (feed.Count > maxItems)
			{
				feed.RemoveAt(0);
			}

			RefreshText();
		}

		void Update()
		{
			if (functionInputManager.PressedListHumans())
			{
				ListHumans();
			}
            if (functionInputManager.PressedHideLogs())
            {
				hideLogs = !hideLogs;
				LogSpecial("Hide Logs: " + hideLogs);
			}

			// Display FPS
			if (fpsInfo.gameObject.activeInHierarchy)
			{
				fpsAnimationFrame = (fpsAnimationFrame + 1) % fpsAnimation.Length;
				// Uses unscaled time, so slowing or pausing the game does not change the readout;
				// a 0.02 s frame shows "20.0 ms (50 fps)".
				fpsInfo.text = fpsAnimation[fpsAnimationFrame] + " " + string.Format("{0:0.0} ms ({1:0.} fps)", Time.unscaledDeltaTime * 1000.0f, 1.0f / Time.unscaledDeltaTime);
			}

			// Tick down status messages
			if (feed.Count > 0)
			{
				int trimmedLength = feed.Count;

				// An entry at or below zero is removed on the frame after it runs out, and --i
				// keeps the loop on the entry that slid into the freed index. Example: 0.01 s left
				// with a 0.016 s frame becomes -0.006 now and is removed next frame.
				for (int i = 0; i < feed.Count; ++i)
				{
					if (feed[i].remainingTime <= 0.0f)
					{
						feed.RemoveAt(i);
						--i;
					}
					else
					{
						feed[i].remainingTime -= Time.deltaTime;
					}
				}

				// The text is rebuilt only when something was removed; ticking time alone changes
				// nothing on screen.
				if (trimmedLength != feed.Count)
				{
					RefreshText();
				}
			}
		}

		void ListHumans()
		{
			if (!Octopus.HasManager<ZoneManager>())
				return;
			if (!Octopus.HasManager<SpawnManager>())
				return;

			ZoneManager zoneManager = Octopus.GetManager<ZoneManager>();
			SpawnManager spawnManager = Octopus.GetManager<SpawnManager>();

			Dictionary<int, List<string>> results = new Dictionary<int, List<string>>();
			// Passing true also includes spawners on inactive objects.
			Spawner[] spawners = zoneManager.zoneRoot.GetComponentsInChildren<Spawner>(true);
			int max = -1;
			for (int i = 0; i < spawners.Length; ++i)
			{
				Configuration configuration = spawners[i].GetConfiguration(false);
				SpawnableBase spawnable = spawnManager.GetSpawnableInfoByPrefabID(configuration.prefabID).prefab;
				HumanBase human = spawnable as HumanBase;
				if (human != null)
				{
					AddHuman(results, configuration.variation, spawners[i].GetZone().name);
					max = Mathf.Max(max, configuration.variation);
				}
				RegularDoor door = spawnable as RegularDoor;
				if (door != null)
				{
					// Doors count only when floatB is non-zero, and their key is floatA rounded to
					// the nearest int.
					if(!Mathf.Approximately(configuration.floatB, 0.0f))
					{
						AddHuman(results, Mathf.RoundToInt(configuration.floatA), spawners[i].GetZone().name);
						max = Mathf.Max(max, Mathf.RoundToInt(configuration.floatA));
					}
				}
			}

			StringBuilder description = new StringBuilder();
			if (max != -1)
			{
				// Groups are written in ascending key order from 0 to max, so negative keys are
				// never written. Example: a "{2:Cave} " entry follows all key-1 entries.
				for (int i = 0; i <= max; ++i)
				{
					if (results.ContainsKey(i))
					{
						for (int j = 0; j < results[i].Count; ++j)
						{
							description.Append(results[i][j]);
						}
					}
				}
			}
			// When no human or door is found, an empty message is logged; either way it goes back
			// through HandleLog as a Log entry.
			Debug.Log(description.ToString());
		}

		void AddHuman(Dictionary<int, List<string>> results, int variation, string zone)
		{
			if (!results.ContainsKey(variation))
			{
				results.Add(variation, new List<string>());
			}

			results[variation].Add("{" + variation + ":" + zone + "} ");
		}

		void RefreshText()
		{
			feedText.text = string.Join("\n", feed.Select(f => f.text).ToArray());
		}
		public void LogSpecial(string message)
		{
			if (!preferences.specialLogs)
				return;

			// Builds an RGBA hex tag; the default green gives "#00ff00ff".
			string colorFormat = "#" + specialColor.r.ToString("x2") + specialColor.g.ToString("x2") + specialColor.b.ToString("x2") + specialColor.a.ToString("x2");
			Add(new Status("<color=" + colorFormat + ">" + message + "</color>", timeVisible));
		}

		private void HandleLog(string logString, string stackTrace, LogType type)
		{
			if (stop)
				return;
			if (type == LogType.Warning)
			{
				// A warning starting with any listed prefix is treated as a plain log from here
				// on, taking the Log color and the Log filters, hideLogs included.
				for (int i = 0; i < convertWarningToLogPrefixes.Length; ++i)
				{
					if (logString.StartsWith(convertWarningToLogPrefixes[i]))
					{
						type = LogType.Log;
						break;
					}
				}
			}
			// Indexes by LogType's numeric value, so typeColors needs at least five entries in
			// that enum's order.
			Color32 color = typeColors[(int)type];
			string colorFormat = "#" + color.r.ToString("x2") + color.g.ToString("x2") + color.b.ToString("x2") + color.a.ToString("x2");

			// DeveloperOnly passes logs only when the initialization mode is Developer; On passes
			// all of them.
			if (type == LogType.Log)
			{
				if (preferences.logs == DebugFeedPreferences.LogMode.Off)
				{
					return;
				}
				else if (preferences.logs == DebugFeedPreferences.LogMode.DeveloperOnly)
				{
					if (initializationManager.initializationMode != InitializationManager.InitializationMode.Developer)
					{
						return;
					}
				}
			}
			if (!preferences.warnings && type == LogType.Warning)
				return;
			if (!preferences.errors && type == LogType.Error)
				return;
			if (!preferences.exceptions && type == LogType.Exception)
				return;
			if (!preferences.asserts && type == LogType.Assert)
				return;

            if(hideLogs && type == LogType.Log)
            {
				return;
            }
			// Asserts and exceptions get two entries, the typed message and its stack trace, each
			// kept for exceptionTimeVisible instead of timeVisible.
			if (type == LogType.Log || type == LogType.Warning || type == LogType.Error)
			{
				Add(new Status("<color=" + colorFormat + ">" + logString + "</color>", timeVisible));
			}
			else
			{
				Add(new Status("<color=" + colorFormat + ">" + type.ToString() + " - " + logString + "</color>", exceptionTimeVisible));
				Add(new Status("<color=" + colorFormat + ">" + stackTrace + "</color>", exceptionTimeVisible));
			}
			// Adds a notice and sets stop, so this is the last Unity log message the feed shows.
			if (type == LogType.Assert || type == LogType.Exception)
			{
				Add(new Status("<color=" + colorFormat + ">" + "An error occurred! Logging disabled." + "</color>", exceptionTimeVisible));
				stop = true;
			}
		}
		/// <summary>
		/// Static, so the toggle is shared by all instances and survives scene loads.
		/// </summary>
		static bool hideLogs = false;

		/// <summary>
		/// One feed line: its rich-text markup and the seconds it has left.
		/// </summary>
		private class Status
		{
			public string text;
			public float remainingTime;

			public Status(string text, float time)
			{
				this.text = text;
				remainingTime = time;
			}
		}

		/// <summary>
		/// Switches read by HandleLog, LogSpecial and Awake; fpsInfo only decides at Awake whether
		/// the readout object is active.
		/// </summary>
		[System.Serializable]
		public class DebugFeedPreferences
		{
			public enum LogMode
			{
				Off,
				DeveloperOnly,
				On
			}

			public LogMode logs = LogMode.DeveloperOnly;
			public bool warnings = true;
			public bool errors = true;
			public bool exceptions = true;
			public bool asserts = true;
			public bool specialLogs = true;
			public bool fpsInfo = true;
		}
	}
}
