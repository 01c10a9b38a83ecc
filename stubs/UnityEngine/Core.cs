// Stand-in for the Unity engine's services that the game's scripts call: Debug and the log
// event, Application paths, Time, keyboard and gamepad Input, scenes, cameras, meshes, fonts
// and text assets. The host feeds the input and reads the log. Not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Application.Raise(message, LogType.Log); }
		public static void LogWarning(object message) { Application.Raise(message, LogType.Warning); }
		public static void LogError(object message) { Application.Raise(message, LogType.Error); }

		public static void LogException(Exception exception)
		{
			Application.Raise(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace);
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		/// <summary>
		/// Folders under the working directory, made on first use.
		/// </summary>
		public static string persistentDataPath { get { return Folder("PersistentData"); } }
		public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }

		static string Folder(string name)
		{
			return Directory.CreateDirectory(Path.Combine(Directory.GetCurrentDirectory(), name)).FullName;
		}

		internal static void Raise(object message, LogType type, string stackTrace = null)
		{
			logMessageReceived?.Invoke(message == null ? "Null" : message.ToString(), stackTrace ?? Environment.StackTrace, type);
		}
	}

	/// <summary>
	/// A frame is always 1/60 s and the fixed step 0.02 s; inside FixedUpdate deltaTime is the
	/// fixed step, as in Unity.
	/// </summary>
	public static class Time
	{
		static bool inFixedStep;

		public static int frameCount { get; private set; }
		public static float time { get; private set; }
		public static float fixedTime { get; private set; }
		public static float unscaledDeltaTime { get { return Engine.frameTime; } }
		public static float fixedDeltaTime { get { return Engine.fixedStep; } }
		public static float deltaTime { get { return inFixedStep ? Engine.fixedStep : Engine.frameTime; } }

		internal static void Reset()
		{
			frameCount = 0;
			time = fixedTime = 0;
		}

		internal static void BeginFrame()
		{
			++frameCount;
			time = frameCount * Engine.frameTime;
		}

		internal static void BeginFixedStep()
		{
			inFixedStep = true;
			fixedTime += Engine.fixedStep;
		}

		internal static void EndFixedStep()
		{
			inFixedStep = false;
		}
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6,
		Alpha7, Alpha8, Alpha9, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y,
		Z, UpArrow, DownArrow, RightArrow, LeftArrow, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
		Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
		Joystick2Button0, Joystick2Button1, Joystick2Button2, Joystick2Button3, Joystick2Button4, Joystick2Button5,
		Joystick2Button6, Joystick2Button7, Joystick2Button8, Joystick2Button9,
		Joystick3Button0, Joystick3Button1, Joystick3Button2, Joystick3Button3, Joystick3Button4, Joystick3Button5,
		Joystick3Button6, Joystick3Button7, Joystick3Button8, Joystick3Button9,
		Joystick4Button0, Joystick4Button1, Joystick4Button2, Joystick4Button3, Joystick4Button4, Joystick4Button5,
		Joystick4Button6, Joystick4Button7, Joystick4Button8, Joystick4Button9,
	}

	/// <summary>
	/// Key state comes from the host, a frame at a time: held, went down this frame, came up
	/// this frame.
	/// </summary>
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> previous = new HashSet<KeyCode>();
		static int joystickCount;

		public static bool GetKey(KeyCode key) { return Held(held, key); }
		public static bool GetKeyDown(KeyCode key) { return Held(held, key) && !Held(previous, key); }
		public static bool GetKeyUp(KeyCode key) { return !Held(held, key) && Held(previous, key); }

		/// <summary>
		/// JoystickButtonN is button N of any gamepad.
		/// </summary>
		static bool Held(HashSet<KeyCode> keys, KeyCode key)
		{
			int button = key - KeyCode.JoystickButton0;
			return keys.Contains(key) || (button >= 0 && button < 10 && Enumerable.Range(0, 4).Any(j => keys.Contains(KeyCode.Joystick1Button0 + j * 10 + button)));
		}

		public static string[] GetJoystickNames()
		{
			return Enumerable.Range(1, joystickCount).Select(i => "Gamepad " + i).ToArray();
		}

		/// <summary>
		/// The host's call: these keys are held during the next frame.
		/// </summary>
		public static void SetKeys(IEnumerable<KeyCode> keys)
		{
			held = new HashSet<KeyCode>(keys);
		}

		/// <summary>
		/// The host's call: this many gamepads are connected from now on.
		/// </summary>
		public static void SetJoystickCount(int count)
		{
			joystickCount = count;
		}

		internal static void EndFrame()
		{
			previous = held;
		}

		internal static void Reset()
		{
			held = new HashSet<KeyCode>();
			previous = new HashSet<KeyCode>();
		}
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public sealed class Camera : Behaviour
	{
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
	}

	public sealed class Mesh : Object
	{
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public sealed class Font : Object
	{
	}

	public class TextAsset : Object
	{
		public string text { get; set; }
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
		ChineseTraditional, Unknown
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public Scene(string name)
		{
			this.name = name;
		}

		public string name { get; }
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return new Scene(Engine.activeScene);
		}

		/// <summary>
		/// Hands the name to the host, which loads the scene after the frame.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			Engine.requestedScene = sceneName;
		}

		internal static void RaiseSceneLoaded(Scene scene)
		{
			sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
		}
	}
}

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString()
		{
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}

	/// <summary>
	/// A 1920 × 1080 display that lists some sizes once per refresh rate, as real displays do. The
	/// window starts as Unity's command line (-screen-fullscreen, -screen-width, -screen-height)
	/// says.
	/// </summary>
	public static class Screen
	{
		static readonly int[,] sizes = { { 800, 600, 60 }, { 800, 600, 75 }, { 1024, 768, 60 }, { 1280, 720, 60 }, { 1280, 720, 75 }, { 1366, 768, 60 }, { 1600, 900, 60 }, { 1920, 1080, 60 }, { 1920, 1080, 144 } };

		public static Resolution[] resolutions
		{
			get
			{
				Resolution[] list = new Resolution[sizes.GetLength(0)];
				for (int i = 0; i < list.Length; ++i)
					list[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1], refreshRate = sizes[i, 2] };
				return list;
			}
		}

		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }
		public static int width { get; private set; } = Argument("-screen-width", 1280);
		public static int height { get; private set; } = Argument("-screen-height", 720);
		public static bool fullScreen { get; private set; } = Argument("-screen-fullscreen", 1) != 0;

		static int Argument(string name, int fallback)
		{
			string[] args = Environment.GetCommandLineArgs();
			int index = Array.IndexOf(args, name);
			return index >= 0 && index + 1 < args.Length && int.TryParse(args[index + 1], out int value) ? value : fallback;
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; }
	}
}

namespace UnityEngine
{
	/// <summary>
	/// JSON of an object's public fields, as Unity's JsonUtility writes a script's serialized
	/// fields.
	/// </summary>
	public static class JsonUtility
	{
		static IEnumerable<System.Reflection.FieldInfo> Fields(object obj)
		{
			return obj.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
				.Where(f => f.DeclaringType.Assembly != typeof(Object).Assembly);
		}

		public static string ToJson(object obj)
		{
			return System.Text.Json.JsonSerializer.Serialize(Fields(obj).ToDictionary(f => f.Name, f => f.GetValue(obj)));
		}

		public static void FromJsonOverwrite(string json, object obj)
		{
			System.Text.Json.JsonElement root = System.Text.Json.JsonDocument.Parse(json).RootElement;
			foreach (System.Reflection.FieldInfo field in Fields(obj))
			{
				if (root.TryGetProperty(field.Name, out System.Text.Json.JsonElement value))
					field.SetValue(obj, System.Text.Json.JsonSerializer.Deserialize(value.GetRawText(), field.FieldType));
			}
		}
	}
}
