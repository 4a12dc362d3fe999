// Stand-in for the Unity engine's value types, input, settings, resources, camera and audio: the
// members that the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public record struct Vector2(float x, float y);

	public record struct Vector3(float x, float y, float z);

	public record struct Rect(float x, float y, float width, float height);

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent)
		{
		}
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	public class ExecuteInEditMode : Attribute
	{
	}

	public enum KeyCode { Escape, Menu }

	public static class Input
	{
		internal static HashSet<KeyCode> Pressed = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> Down = new HashSet<KeyCode>();

		// True for the one frame after the key is pressed.
		public static bool GetKeyDown(KeyCode key)
		{
			return Down.Contains(key);
		}
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 800;
	}

	public static class Random
	{
		static System.Random Generator = new System.Random();

		public static int Range(int min, int max)
		{
			return Generator.Next(min, max);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	/// <summary>
	/// Kept in a text file, one "key=value" a line, at the path in the PLAYERPREFS setting
	/// (default PlayerPrefs.txt in the working folder).
	/// </summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> Values;

		static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt"; } }

		static Dictionary<string, string> Saved
		{
			get
			{
				if (Values == null)
				{
					Values = new Dictionary<string, string>();
					string[] Lines = File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0];
					foreach (string[] Pair in Lines.Select(l => l.Split(new char[] { '=' }, 2)).Where(p => p.Length == 2)) Values[Pair[0]] = Pair[1];
				}
				return Values;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			int Value;
			return Saved.ContainsKey(key) && int.TryParse(Saved[key], out Value) ? Value : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			return Saved.ContainsKey(key) ? Saved[key] : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static void SetString(string key, string value)
		{
			Saved[key] = value;
			File.WriteAllLines(FilePath, Saved.Select(p => p.Key + "=" + p.Value));
		}
	}

	/// <summary>
	/// Prefabs from Resources/PATH.prefab beside the program: each line a child path and its
	/// components ("Texture: DialogueShader"); an empty file is a blank object. No file loads as null.
	/// </summary>
	public static class Resources
	{
		static Dictionary<string, GameObject> Loaded = new Dictionary<string, GameObject>();

		public static T Load<T>(string path) where T : Object
		{
			if (!Loaded.ContainsKey(path))
			{
				string FileName = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
				Loaded[path] = File.Exists(FileName) ? Build(Path.GetFileName(path), File.ReadAllLines(FileName)) : null;
			}
			return Loaded[path] as T;
		}

		static GameObject Build(string name, string[] lines)
		{
			GameObject Root = new GameObject(name, false);
			foreach (string[] Line in lines.Select(l => l.Split(':')))
			{
				Transform Item = Root.transform;
				foreach (string Part in Line[0].Trim().Split('/', StringSplitOptions.RemoveEmptyEntries))
				{
					Transform Child = Item.Find(Part);
					if (Child == null)
					{
						Child = new GameObject(Part, false).transform;
						Child.parent = Item;
					}
					Item = Child;
				}
				foreach (string TypeName in Line.Skip(1).SelectMany(t => t.Split(',')))
				{
					Item.gameObject.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(TypeName.Trim())).First(t => t != null));
				}
			}
			return Root;
		}
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;

		// The first camera in the scene.
		public static Camera main { get { return Host.Objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }

		// An orthographic projection onto this camera's part of the screen, in pixels.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float Width = this.rect.width * Screen.width;
			float Height = this.rect.height * Screen.height;
			float PixelsPerUnit = Height / (2 * this.orthographicSize);
			Vector3 Center = this.transform.position;
			return new Vector3(this.rect.x * Screen.width + Width / 2 + (position.x - Center.x) * PixelsPerUnit, this.rect.y * Screen.height + Height / 2 + (position.y - Center.y) * PixelsPerUnit, position.z - Center.z);
		}
	}

	public class AudioClip : Object
	{
	}

	// No sound device: the source only knows whether it plays.
	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			this.isPlaying = true;
		}

		public void Stop()
		{
			this.isPlaying = false;
		}
	}
}
