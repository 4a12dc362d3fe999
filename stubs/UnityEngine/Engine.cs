// Stand-in for the Unity engine's scene: objects, components, their messages and the frames that
// run them. Host is the engine's side that the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		// A copy of the object with its children and components, in the scene, awake.
		public static Object Instantiate(Object original)
		{
			GameObject Copy = Clone((GameObject)original, original.name + "(Clone)");
			Host.Wake(Copy);
			return Copy;
		}

		static GameObject Clone(GameObject source, string name)
		{
			GameObject Copy = new GameObject(name);
			Copy.transform.localPosition = source.transform.localPosition;
			Copy.transform.localScale = source.transform.localScale;
			foreach (Component Part in source.Components.Where(c => !(c is Transform)))
			{
				Component Twin = Part.Clone();
				Twin.Started = false;
				Copy.Attach(Twin);
			}
			foreach (Transform Child in source.transform.Children)
			{
				Clone(Child.gameObject, Child.gameObject.name).transform.parent = Copy.transform;
			}
			return Copy;
		}

		// The object leaves the scene at the end of the frame, or after t seconds.
		public static void Destroy(Object obj, float t = 0f)
		{
			Host.Destroys.Add(new KeyValuePair<float, GameObject>(Host.Time + t, (GameObject)obj));
		}
	}

	public class GameObject : Object
	{
		internal List<Component> Components = new List<Component>();
		internal bool InScene;
		internal bool Destroyed;

		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.InScene = inScene;
			this.transform = new Transform();
			this.Attach(this.transform);
			if (inScene) Host.Objects.Add(this);
		}

		internal Component Attach(Component part)
		{
			part.gameObject = this;
			this.Components.Add(part);
			return part;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)this.AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component Part = this.Attach((Component)Activator.CreateInstance(type));
			if (this.InScene)
			{
				Host.Message(Part, "Awake");
				Host.Message(Part, "OnEnable");
			}
			return Part;
		}

		public T GetComponent<T>()
		{
			return this.Components.OfType<T>().FirstOrDefault();
		}

		// Itself first, then its children, depth first.
		public T GetComponentInChildren<T>()
		{
			T Found = this.GetComponent<T>();
			foreach (Transform Child in this.transform.Children)
			{
				if (Found != null) break;
				Found = Child.gameObject.GetComponentInChildren<T>();
			}
			return Found;
		}

		// Calls the method of that name on each component: with the value where it takes one,
		// without where it takes none.
		public void SendMessage(string methodName, object value = null)
		{
			bool Received = false;
			foreach (Component Part in this.Components.ToArray())
			{
				bool Called = value != null && Host.Message(Part, methodName, value);
				Received |= Called || Host.Message(Part, methodName);
			}
			if (!Received) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		// A scene object by name, or by a path whose first part names the object.
		public static GameObject Find(string name)
		{
			string[] Parts = name.Split(new char[] { '/' }, 2);
			foreach (GameObject Item in Host.Objects)
			{
				if (Item.name != Parts[0]) continue;
				Transform Found = Parts.Length == 1 ? Item.transform : Item.transform.Find(Parts[1]);
				if (Found != null) return Found.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal bool Started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return this.gameObject.transform; } }
		public AudioSource audio { get { return this.GetComponent<AudioSource>(); } }
		public Camera camera { get { return this.GetComponent<Camera>(); } }

		public T GetComponent<T>()
		{
			return this.gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return this.gameObject.GetComponentInChildren<T>();
		}

		internal Component Clone()
		{
			return (Component)this.MemberwiseClone();
		}
	}

	public class Transform : Component
	{
		internal List<Transform> Children = new List<Transform>();
		Transform ParentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return this.ParentTransform; }
			set
			{
				if (this.ParentTransform != null) this.ParentTransform.Children.Remove(this);
				this.ParentTransform = value;
				if (value != null) value.Children.Add(this);
			}
		}

		public int childCount { get { return this.Children.Count; } }

		public Transform GetChild(int index)
		{
			return this.Children[index];
		}

		// A descendant by a relative path such as "Content/TablePanel".
		public Transform Find(string name)
		{
			Transform Found = this;
			foreach (string Part in name.Split('/'))
			{
				Found = Found.Children.Find(c => c.gameObject.name == Part);
				if (Found == null) return null;
			}
			return Found;
		}

		public Transform FindChild(string name)
		{
			return this.Find(name);
		}

		// The world position, through the parents' positions and scales.
		public Vector3 position
		{
			get
			{
				if (this.parent == null) return this.localPosition;
				Vector3 Origin = this.parent.position;
				Vector3 Scale = this.parent.lossyScale;
				return new Vector3(Origin.x + this.localPosition.x * Scale.x, Origin.y + this.localPosition.y * Scale.y, Origin.z + this.localPosition.z * Scale.z);
			}
		}

		Vector3 lossyScale
		{
			get
			{
				if (this.parent == null) return this.localScale;
				Vector3 Scale = this.parent.lossyScale;
				return new Vector3(Scale.x * this.localScale.x, Scale.y * this.localScale.y, Scale.z * this.localScale.z);
			}
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the coroutine to its first yield now, the rest in the frames to come.
		public void StartCoroutine(IEnumerator routine)
		{
			Host.Routine Item = new Host.Routine { Owner = this, Body = routine };
			Host.Routines.Add(Item);
			Host.Resume(Item);
		}

		public void Invoke(string methodName, float time)
		{
			Host.Invokes.Add(new Host.Routine { Owner = this, Method = methodName, WakeAt = Host.Time + time });
		}
	}

	public class WaitForSeconds
	{
		internal float Seconds;

		public WaitForSeconds(float seconds)
		{
			this.Seconds = seconds;
		}
	}

	/// <summary>
	/// The engine's side: runs frames of a fixed step in real time, passes keys and pauses in, and
	/// clears the scene.
	/// </summary>
	public static class Host
	{
		public const float Step = 0.02f;
		public static float Time { get { return Frame * Step; } }
		// Set when the activity closes the app.
		public static bool Closed;

		internal static List<GameObject> Objects = new List<GameObject>();
		internal static List<Routine> Invokes = new List<Routine>();
		internal static List<Routine> Routines = new List<Routine>();
		internal static List<KeyValuePair<float, GameObject>> Destroys = new List<KeyValuePair<float, GameObject>>();
		static int Frame;

		internal class Routine
		{
			public MonoBehaviour Owner;
			public IEnumerator Body;
			public string Method;
			public float WakeAt;
			public WWW Request;
		}

		public static void RunFrames(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Step); i++)
			{
				Thread.Sleep((int)(Step * 1000));
				Frame++;
				Input.Down = Input.Pressed;
				Input.Pressed = new HashSet<KeyCode>();
				Component[] Parts = Objects.SelectMany(o => o.Components).ToArray();
				foreach (Component Part in Parts.Where(p => !p.Started))
				{
					Part.Started = true;
					Message(Part, "Start");
				}
				foreach (Component Part in Parts) Message(Part, "Update");
				foreach (Component Part in Parts) Message(Part, "LateUpdate");
				foreach (Routine Item in Invokes.Where(r => r.WakeAt <= Time).ToArray())
				{
					Invokes.Remove(Item);
					if (!Item.Owner.gameObject.Destroyed) Message(Item.Owner, Item.Method);
				}
				foreach (Routine Item in Routines.ToArray())
				{
					if (Item.Request != null ? Item.Request.isDone : Item.WakeAt <= Time) Resume(Item);
				}
				foreach (KeyValuePair<float, GameObject> Item in Destroys.Where(d => d.Key <= Time).ToArray())
				{
					Destroys.Remove(Item);
					Remove(Item.Value);
				}
			}
		}

		internal static void Resume(Routine item)
		{
			bool Alive = false;
			try
			{
				Alive = !item.Owner.gameObject.Destroyed && item.Body.MoveNext();
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
			if (!Alive)
			{
				Routines.Remove(item);
				return;
			}
			WaitForSeconds Wait = item.Body.Current as WaitForSeconds;
			item.Request = item.Body.Current as WWW;
			item.WakeAt = Time + (Wait != null ? Wait.Seconds : Step / 2);
		}

		public static void PressKey(KeyCode key)
		{
			Input.Pressed.Add(key);
		}

		public static void Pause(bool paused)
		{
			foreach (Component Part in Objects.SelectMany(o => o.Components).ToArray()) Message(Part, "OnApplicationPause", paused);
		}

		// Empties the scene and the timers, and reads PlayerPrefs again.
		public static void Reset()
		{
			foreach (GameObject Item in Objects.ToArray()) Remove(Item);
			Invokes.Clear();
			Routines.Clear();
			Destroys.Clear();
			Frame = 0;
			Closed = false;
			PlayerPrefs.Values = null;
		}

		internal static void Wake(GameObject item)
		{
			foreach (Component Part in item.Components)
			{
				Message(Part, "Awake");
				Message(Part, "OnEnable");
			}
			foreach (Transform Child in item.transform.Children) Wake(Child.gameObject);
		}

		static void Remove(GameObject item)
		{
			if (item.Destroyed) return;
			item.Destroyed = true;
			foreach (Transform Child in item.transform.Children.ToArray()) Remove(Child.gameObject);
			foreach (Component Part in item.Components) Message(Part, "OnDisable");
			Objects.Remove(item);
			item.transform.parent = null;
		}

		// Calls a script's method of that name and arity; an exception is printed and play goes on.
		internal static bool Message(Component target, string name, params object[] args)
		{
			MethodInfo Method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
			if (Method == null) return false;
			try
			{
				Method.Invoke(target, args);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.InnerException ?? e);
			}
			return true;
		}
	}
}
