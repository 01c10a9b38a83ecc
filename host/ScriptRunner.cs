/*
 * Drives a loaded scene from script lines. Run splits a line into words and then acts on the UI,
 * holds parsed keys across a number of frames, or prints the state of named objects. Frames
 * advances the engine one frame at a time and, after each frame, loads any scene the game
 * requested. When that scene is unknown it sets stopped, which ends Program's read loop. Log
 * messages reach the output through the handler subscribed in the constructor, and Show prints
 * objects through reflection and Format.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Uurnog;

namespace Host
{
	/// <summary>
	/// Does the engine's part for a script: loads the scene, runs frames with the keys held that
	/// the script names, and prints every log message and what show asks for.
	/// </summary>
	public class ScriptRunner
	{
		readonly TextWriter output;
		public bool stopped;

		public ScriptRunner(TextWriter output)
		{
			this.output = output;
			// Log maps to Log, Warning to Warning, and every other type, such as Error, Assert or
			// Exception, to Error.
			Application.logMessageReceived += (message, stackTrace, type) =>
				output.WriteLine((type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : "Error") + ": " + message);
		}

		public bool Load(string scene)
		{
			Action build = Scenes.Get(scene);
			if (build == null)
				return false;
			Engine.LoadScene(scene, build);
			return true;
		}

		/// <summary>
		/// Runs one line of a script.
		/// </summary>
		public void Run(string line)
		{
			// A null separator splits on any whitespace. An empty line gives no words, so command
			// is "" and falls to the default, which runs one frame with no keys.
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			string command = words.Length == 0 ? "" : words[0];
			if (command.StartsWith("#"))
				return;
			switch (command)
			{
				case "hold":
					// The last word is the frame count and the words between are keys, e.g. "hold
					// LeftArrow Space 30" holds both for 30 frames; a count that is not a number
					// throws FormatException.
					Keys(int.Parse(words[words.Length - 1]), words.Skip(1).Take(words.Length - 2).ToArray());
					break;
				case "wait":
					Frames(int.Parse(words[1]));
					break;
				case "open":
					// The mode word must match a MenuMode member's spelling, and PlayMenuRoot is
					// found even while inactive.
					UnityEngine.Object.FindObjectOfType<PlayMenuRoot>(true).ChangeMode((PlayMenuRoot.MenuMode)Enum.Parse(typeof(PlayMenuRoot.MenuMode), words[1]));
					Frames(1);
					break;
				case "joysticks":
					Input.SetJoystickCount(int.Parse(words[1]));
					break;
				case "select":
					// The last word is the index and the words between form the name, e.g. "select
					// Display Mode 2".
					Named<Dropdown>(string.Join(" ", words.Skip(1).Take(words.Length - 2))).value = int.Parse(words[words.Length - 1]);
					Frames(1);
					break;
				case "click":
					Named<Button>(string.Join(" ", words.Skip(1))).onClick.Invoke();
					Frames(1);
					break;
				case "show":
					Show(string.Join(" ", words.Skip(1)));
					break;
				default:
					// A line of bare key names holds them for one frame.
					Keys(1, words);
					break;
			}
		}

		/// <summary>
		/// Runs the frames with the keys held, or names the first word that is no key and runs none.
		/// </summary>
		void Keys(int count, string[] keys)
		{
			// Enum.TryParse without ignoreCase is case-sensitive, so "space" is reported while
			// "Space" runs.
			string unknown = keys.FirstOrDefault(w => !Enum.TryParse(w, out KeyCode key));
			if (unknown != null)
				output.WriteLine("Unknown command or key: " + unknown);
			else
				Frames(count, keys);
		}

		void Frames(int count, params string[] keys)
		{
			Input.SetKeys(keys.Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k)));
			// The loop ends early once stopped is set.
			for (int i = 0; i < count && !stopped; ++i)
			{
				Engine.Frame();
				string scene = Engine.requestedScene;
				// A scene that Scenes.Get does not know is printed and stops the run.
				if (scene != null && !Load(scene))
				{
					output.WriteLine("Loading scene " + scene);
					stopped = true;
				}
			}
			// Releases all keys, so each command starts with none held.
			Input.SetKeys(new KeyCode[0]);
		}

		static T Named<T>(string name) where T : Component
		{
			// Searches inactive objects too; First throws InvalidOperationException when no
			// component of that type has the name.
			return UnityEngine.Object.FindObjectsOfType<T>(true).First(c => c.name == name);
		}

		void Show(string name)
		{
			foreach (GameObject gameObject in UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject).Where(g => g.name == name))
			{
				output.WriteLine(name + " at " + gameObject.transform.position + (gameObject.activeInHierarchy ? ", active" : ", inactive"));
				foreach (Component component in gameObject.GetComponents<Component>().Where(c => !(c is Transform)))
				{
					Type type = component.GetType();
					foreach (MemberInfo member in type.GetMembers(BindingFlags.Instance | BindingFlags.Public))
					{
						// Skips members declared on Component, UnityEngine.Object or object,
						// leaving only those of the component's own types.
						if (member.DeclaringType.IsAssignableFrom(typeof(Component)))
							continue;
						object value;
						try
						{
							if (member is FieldInfo field)
								value = field.GetValue(component);
							else if (member is PropertyInfo property && property.CanRead && property.GetIndexParameters().Length == 0)
								value = property.GetValue(component);
							else
								continue;
						}
						catch (TargetInvocationException)
						{
							// A getter that throws arrives wrapped in TargetInvocationException,
							// and its member is skipped.
							continue;
						}
						output.WriteLine(type.Name + "." + member.Name + " = " + Format(value));
					}
				}
			}
		}

		static string Format(object value)
		{
			// Unity's overloaded == reports destroyed objects as null.
			if (value is UnityEngine.Object obj)
				return obj == null ? "null" : obj.name;
			// Collections other than strings are formatted item by item, recursively, e.g. a
			// Mesh[] from Meshes gives [Bomb 0, Bomb 1, Bomb 2, Bomb 3].
			if (value is IEnumerable list && !(value is string))
				return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
			return value == null ? "null" : value.ToString();
		}
	}
}
