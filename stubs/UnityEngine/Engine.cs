// Stand-in for the Unity engine's player loop: loads a scene that the host builds, sends the
// script messages in Unity's order, steps physics at the fixed step, and clones and destroys
// objects. Deterministic: a frame is always 1/60 s. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances time by exactly this amount, whereas in Unity the length of a frame
		/// varies from one frame to the next.
		/// </summary>
		public const float frameTime = 1.0f / 60.0f;
		public const float fixedStep = 0.02f;

		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static readonly HashSet<RuntimeInitializeLoadType> initialized = new HashSet<RuntimeInitializeLoadType>();
		static bool suspended;

		internal static string activeScene = "";
		/// <summary>
		/// The scene that the game asked for with SceneManager.LoadScene, for the host to load.
		/// </summary>
		public static string requestedScene;

		/// <summary>
		/// Unloads the current scene, lets build create the new one's objects, then wakes them as
		/// Unity does: Awake and OnEnable for each active component, then sceneLoaded.
		/// </summary>
		public static void LoadScene(string name, Action build)
		{
			foreach (Transform root in roots.ToArray())
				DestroyNow(root.gameObject);
			roots.Clear();
			destroyQueue.Clear();
			requestedScene = null;
			Time.Reset();
			Input.Reset();
			// Unity does not reseed Random when a scene loads, but here each load restarts the
			// sequence from seed 0, so a scene replays the same numbers every time.
			Random.InitState(0);
			activeScene = name;

			suspended = true;
			build();
			suspended = false;

			RunInitializeMethods(RuntimeInitializeLoadType.BeforeSceneLoad);
			Wake(SceneComponents(false));
			SceneManager.RaiseSceneLoaded(new Scene(name));
			RunInitializeMethods(RuntimeInitializeLoadType.AfterSceneLoad);
		}

		/// <summary>
		/// Takes an object built during the scene's build out of the scene: it becomes an asset
		/// that Instantiate copies and that gets no messages.
		/// </summary>
		public static T MakePrefab<T>(T prefab) where T : Component
		{
			roots.Remove(prefab.transform);
			return prefab;
		}

		/// <summary>
		/// One frame: Start where due, the fixed steps that fall in it, Update, then the destroys.
		/// </summary>
		public static void Frame()
		{
			Time.BeginFrame();
			AudioSettings.Update();
			foreach (Behaviour b in SceneBehaviours())
			{
				if (!b.started && b.isActiveAndEnabled && !b.destroyed)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			while (Time.fixedTime + fixedStep <= Time.time + 1e-5f)
			{
				Time.BeginFixedStep();
				Send(SceneBehaviours().Where(b => b.started), "FixedUpdate");
				Physics2D.Simulate(fixedStep);
				Time.EndFixedStep();
			}
			// Only Update follows the fixed steps: LateUpdate, which Unity sends after Update, is
			// never called here.
			Send(SceneBehaviours().Where(b => b.started), "Update");
			ProcessDestroyQueue();
			Input.EndFrame();
		}

		internal static IEnumerable<Component> SceneComponents(bool includeInactive)
		{
			return roots.ToArray().SelectMany(r => r.GetComponentsInChildren<Component>(includeInactive));
		}

		static List<Behaviour> SceneBehaviours()
		{
			return SceneComponents(false).OfType<Behaviour>().ToList();
		}

		static bool InScene(GameObject gameObject)
		{
			Transform root = gameObject.transform;
			while (root.parent != null)
				root = root.parent;
			return roots.Contains(root);
		}

		internal static void Added(Component component)
		{
			if (!suspended && component.gameObject.activeInHierarchy && InScene(component.gameObject))
				Wake(new[] { component });
		}

		internal static void ActiveChanged(List<Component> components, bool active)
		{
			if (suspended || components.Count == 0 || !InScene(components[0].gameObject))
				return;
			if (active)
				Wake(components);
			else
			{
				foreach (Behaviour b in components.OfType<Behaviour>().Where(b => b.enabled && b.awoken && !b.destroyed))
					Send(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour behaviour, bool enabled)
		{
			if (suspended || !behaviour.awoken || !InScene(behaviour.gameObject))
				return;
			Send(behaviour, enabled ? "OnEnable" : "OnDisable");
		}

		static void Wake(IEnumerable<Component> components)
		{
			foreach (Component c in components.ToList())
			{
				if (!c.awoken && !c.destroyed && c.gameObject.activeInHierarchy)
				{
					c.awoken = true;
					Send(c, "Awake");
				}
				if (c is Behaviour b && b.enabled && !b.destroyed && c.gameObject.activeInHierarchy)
					Send(b, "OnEnable");
			}
		}

		static void Send(IEnumerable<Behaviour> behaviours, string message)
		{
			foreach (Behaviour b in behaviours.ToList())
			{
				if (b.isActiveAndEnabled && !b.destroyed)
					Send(b, message);
			}
		}

		/// <summary>
		/// Calls the message that the component's class declares, public or not, as Unity does.
		/// An exception is logged, not thrown.
		/// </summary>
		static void Send(Component component, string message)
		{
			Type type = component.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[(type, message)] = method;
			}
			if (method == null)
				return;
			try
			{
				method.Invoke(component, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		static void RunInitializeMethods(RuntimeInitializeLoadType loadType)
		{
			if (!initialized.Add(loadType))
				return;
			string engine = typeof(Engine).Assembly.GetName().Name;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == engine)))
			{
				foreach (MethodInfo method in assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
				{
					RuntimeInitializeOnLoadMethodAttribute attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
					if (attribute != null && attribute.loadType == loadType)
						method.Invoke(null, null);
				}
			}
		}

		static void ProcessDestroyQueue()
		{
			while (destroyQueue.Count > 0)
			{
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (obj is GameObject g)
					DestroyNow(g);
				else if (obj is Component c && !(c is Transform) && !c.destroyed)
				{
					Retire(c);
					c.gameObject.components.Remove(c);
				}
				else if (!(obj is Component))
					obj.destroyed = true;
			}
		}

		static void DestroyNow(GameObject gameObject)
		{
			if (gameObject.destroyed)
				return;
			foreach (Component c in gameObject.GetComponentsInChildren<Component>(true))
				Retire(c);
			foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true))
				t.gameObject.destroyed = true;
			Transform transform = gameObject.transform;
			if (transform.parent != null)
				transform.parent.children.Remove(transform);
			roots.Remove(transform);
		}

		static void Retire(Component c)
		{
			if (c is Behaviour b && b.awoken && b.isActiveAndEnabled)
				Send(b, "OnDisable");
			if (c.awoken)
				Send(c, "OnDestroy");
			c.destroyed = true;
		}

		/// <summary>
		/// Copies a GameObject with its children and components. Serialized fields are copied
		/// (arrays, lists and serializable classes deeply) and references into the copied
		/// hierarchy point at the copy. A position and rotation given are set before it wakes.
		/// </summary>
		internal static GameObject Clone(GameObject source, Transform parent, Vector3? position = null, Quaternion rotation = default)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasSuspended = suspended;
			suspended = true;
			GameObject clone = CloneHierarchy(source, parent, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
			{
				if (pair.Key is Component original && !(original is Transform))
					CopyFields(original, pair.Value, original.GetType(), typeof(Component), map);
			}
			suspended = wasSuspended;
			clone.name = source.name + "(Clone)";
			if (position != null)
			{
				clone.transform.position = position.Value;
				clone.transform.rotation = rotation;
			}
			if (!suspended && clone.activeInHierarchy && InScene(clone))
				Wake(clone.GetComponentsInChildren<Component>(false));
			return clone;
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.layer = source.layer;
			clone.SetActive(source.activeSelf);
			clone.transform.SetParent(parent, false);
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
				map[c] = clone.AddComponent(c.GetType());
			foreach (Transform child in source.transform.children)
				CloneHierarchy(child.gameObject, clone.transform, map);
			return clone;
		}

		static void CopyFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = field.DeclaringType.Assembly == typeof(Engine).Assembly || field.IsPublic || field.IsDefined(typeof(SerializeField));
					if (!serialized || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(field.FieldType))
						continue;
					if (TryCopyValue(field.GetValue(from), map, out object value))
						field.SetValue(to, value);
				}
			}
		}

		static bool TryCopyValue(object value, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			if (value == null || value is string || value.GetType().IsValueType)
				return true;
			if (value is Object obj)
			{
				copy = map.TryGetValue(obj, out Object mapped) ? mapped : obj;
				return true;
			}
			if (value is Array array)
			{
				Array copied = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; ++i)
				{
					TryCopyValue(array.GetValue(i), map, out object element);
					copied.SetValue(element, i);
				}
				copy = copied;
				return true;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object element in (IList)value)
				{
					TryCopyValue(element, map, out object copied);
					list.Add(copied);
				}
				copy = list;
				return true;
			}
			if (type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false))
			{
				copy = Activator.CreateInstance(type);
				CopyFields(value, copy, type, null, map);
				return true;
			}
			return false;
		}
	}
}
