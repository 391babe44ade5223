// Stand-in for the Unity engine (namespace UnityEngine): not Unity, only the members this project calls,
// written from its callers. There is no renderer, no sound device and no network: the engine's frame loop
// is EngineLoop.RunFrame, which the host program (example/) and the tests call once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		public static Object Instantiate(Object original)
		{
			return Instantiate<Object>(original);
		}

		/// <summary>A GameObject is cloned with copies of its components; a component brings its object.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : (GameObject)(Object)original;
			GameObject clone = new GameObject(source.name + "(Clone)");
			clone.transform.position = source.transform.position;
			Object result = clone;
			foreach (Component item in source.components)
			{
				Component copy = (Component)item.MemberwiseClone();
				copy.attach(clone);
				if (item == component)
				{
					result = copy;
				}
			}
			return (T)result;
		}

		public static void Destroy(Object obj)
		{
			GameObject gameObject = obj as GameObject;
			if (gameObject != null)
			{
				GameObject.scene.Remove(gameObject);
			}
			else if (obj is Component)
			{
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			EngineLoop.coroutines.RemoveAll(routine => routine.owner == obj || routine.owner.gameObject == obj);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject gameObject in GameObject.scene)
			{
				T found = gameObject.activeSelf ? gameObject.GetComponent<T>() : null;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		/// <summary>Every object of the scene; a prefab loaded by Resources is not in it.</summary>
		internal static readonly List<GameObject> scene = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			if (inScene)
			{
				scene.Add(this);
			}
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get; private set; }

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.attach(this);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T)
				{
					return (T)(object)component;
				}
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual void attach(GameObject owner)
		{
			gameObject = owner;
			owner.components.Add(this);
		}
	}

	public class Transform : Component
	{
		public Vector3 position { get; set; }
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal override void attach(GameObject owner)
		{
			started = false;
			base.attach(owner);
		}

		/// <summary>Runs the routine to its first yield now, as Unity does; the frame loop steps it on.</summary>
		public object StartCoroutine(IEnumerator routine)
		{
			EngineLoop.Coroutine coroutine = new EngineLoop.Coroutine { owner = this, routine = routine };
			if (coroutine.step())
			{
				EngineLoop.coroutines.Add(coroutine);
			}
			return coroutine;
		}
	}

	/// <summary>The engine's frame loop, played by the host program and by the tests.</summary>
	public static class EngineLoop
	{
		internal class Coroutine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;

			/// <summary>Moves the routine on unless it waits for a download; false once it has ended.</summary>
			public bool step()
			{
				WWW waitingFor = routine.Current as WWW;
				if (waitingFor != null && !waitingFor.isDone)
				{
					return true;
				}
				return routine.MoveNext();
			}
		}

		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>One frame: advances Time, calls Start once and then Update on each active behaviour, steps each coroutine.</summary>
		public static void RunFrame(float deltaTime = 1f / 60f)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject gameObject in GameObject.scene.ToArray())
			{
				if (gameObject.activeSelf)
				{
					foreach (Component component in gameObject.components)
					{
						if (component is MonoBehaviour)
						{
							behaviours.Add((MonoBehaviour)component);
						}
					}
				}
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (!behaviour.started)
				{
					behaviour.started = true;
					call(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				call(behaviour, "Update");
			}
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutines.Contains(coroutine) && !coroutine.step())
				{
					coroutines.Remove(coroutine);
				}
			}
		}

		/// <summary>Empties the scene and the clock, as loading a new scene would.</summary>
		public static void Reset()
		{
			GameObject.scene.Clear();
			coroutines.Clear();
			Time.time = 0f;
		}

		static void call(MonoBehaviour behaviour, string method)
		{
			MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (info != null)
			{
				try
				{
					info.Invoke(behaviour, null);
				}
				catch (TargetInvocationException e)
				{
					throw e.InnerException;
				}
			}
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }
	}

	public static class Mathf
	{
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		/// <summary>min included, max excluded; min when the range is empty.</summary>
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public class WWWForm
	{
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();

		public void AddField(string fieldName, string value)
		{
			fields[fieldName] = value;
		}
	}

	/// <summary>A file:// URL is read into text; there is no network, so any other URL ends with an error.</summary>
	public class WWW
	{
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			text = string.Empty;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsFile)
			{
				error = "no network: " + url;
			}
			else if (!File.Exists(uri.LocalPath))
			{
				error = "404 Not Found: " + url;
			}
			else
			{
				text = File.ReadAllText(uri.LocalPath);
			}
			isDone = true;
		}

		public string url { get; private set; }

		public string text { get; private set; }

		public string error { get; private set; }

		public bool isDone { get; private set; }
	}

	/// <summary>A name and no sound: the art and sounds are not here.</summary>
	public class AudioClip : Object
	{
	}

	/// <summary>There is no sound device: a clip played is written to the log.</summary>
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			Debug.Log("sound: " + clip.name);
		}
	}

	public static class Resources
	{
		/// <summary>
		/// A GameObject prefab named like a MonoBehaviour class of the project carries that component, any
		/// other is blank; an AudioClip is a blank clip of that name.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string assetName = path.Substring(path.LastIndexOf('/') + 1);
			if (typeof(T) == typeof(AudioClip))
			{
				return (T)(Object)new AudioClip { name = assetName };
			}
			GameObject prefab = new GameObject(assetName, false);
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic)
				{
					continue;
				}
				Type type = assembly.GetType(assetName, false) ?? assembly.GetType("MelriRia." + assetName, false);
				if (type != null && type.IsSubclassOf(typeof(MonoBehaviour)) && !type.IsAbstract)
				{
					((Component)Activator.CreateInstance(type)).attach(prefab);
					break;
				}
			}
			return (T)(Object)prefab;
		}
	}
}
