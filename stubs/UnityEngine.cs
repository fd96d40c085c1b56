// Stand-in for the Unity engine: only the members that the project's code calls, doing what the script relies on.
// The frames themselves are run by the player stand-in, stubs/Player.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android,
		IPhonePlayer
	}

	public enum KeyCode
	{
		None,
		Escape
	}

	public class Object
	{
		// Nothing is unloaded between levels in this stand-in, so every object already lives through them.
		public static void DontDestroyOnLoad(Object target)
		{
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
	}

	public class BoxCollider : Component
	{
		public bool enabled = true;
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();

		public string name;
		private bool active = true;
		private readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
		}

		public static GameObject Find(string name)
		{
			return all.Find(o => o.active && o.name == name);
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Send(component, "Awake", null);
			return component;
		}

		// No hierarchy here: the children of an object are its own components.
		public T[] GetComponentsInChildren<T>()
		{
			return components.OfType<T>().ToArray();
		}

		/// <summary>
		/// A component without the method is skipped silently here, while Unity's SendMessage by
		/// default logs an error when no component receives the message.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component component in components.ToArray())
			{
				Send(component, methodName, value);
			}
		}

		internal static void Broadcast(string methodName, object value)
		{
			foreach (GameObject o in all.ToArray())
			{
				o.SendMessage(methodName, value);
			}
		}

		internal static void Send(Component component, string methodName, object value)
		{
			MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
			{
				method.Invoke(component, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}
	}

	public class MonoBehaviour : Component
	{
		internal static readonly List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new KeyValuePair<float, Action>(Time.time + time, () => GameObject.Send(this, methodName, null)));
		}
	}

	public static class Application
	{
		/// <summary>
		/// Starts at 30 in this stub, while Unity's default is -1.
		/// </summary>
		public static int targetFrameRate = 30;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string loadedLevelName;
		public static bool isPlaying;
		private static readonly List<string> levels = new List<string>();

		/// <summary>
		/// In this stub the level loads at once, and OnLevelWasLoaded gets the order in which the
		/// name was first loaded, while Unity passes the scene's build index.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Debug.Log("Level loaded: " + name);
			if (!levels.Contains(name))
			{
				levels.Add(name);
			}
			loadedLevelName = name;
			GameObject.Broadcast("OnLevelWasLoaded", levels.IndexOf(name));
		}

		/// <summary>
		/// Unity also writes PlayerPrefs to disk on quit, but this stub saves nothing unless Save
		/// is called.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application quit");
			GameObject.Broadcast("OnApplicationQuit", null);
			isPlaying = false;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class AudioListener
	{
		public static bool pause;
		public static float volume = 1;
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float time;
	}

	public static class Input
	{
		internal static KeyCode keyUp;

		public static bool GetKeyUp(KeyCode key)
		{
			return key == keyUp;
		}
	}

	// Kept in a file of the working folder on Save, and read back when the player starts.
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.txt";
		private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void Save()
		{
			File.WriteAllLines(FileName, values.Select(pair => pair.Key + "=" + pair.Value));
		}

		public static void DeleteAll()
		{
			values.Clear();
		}

		internal static void Load()
		{
			DeleteAll();
			if (File.Exists(FileName))
			{
				foreach (string line in File.ReadAllLines(FileName))
				{
					string[] pair = line.Split('=');
					values[pair[0]] = int.Parse(pair[1]);
				}
			}
		}
	}
}
