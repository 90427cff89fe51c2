// A stand-in for Unity's engine (not Unity's code): objects, components and the live level.
// A destroyed object compares equal to null; Destroy takes effect at the end of the frame;
// only live objects (those of the running level, not templates) are found and sent messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal static List<GameObject> live = new List<GameObject>();
		static List<Object> destroying = new List<Object>();

		public virtual string name { get; set; }

		/// <summary>
		/// Unlike Unity, the clone keeps the source's name without (Clone), copies no child objects
		/// and gets no parent. It is also live even when the source is an inactive template,
		/// because new GameObject adds it to the live list.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : (GameObject)original;
			GameObject clone = new GameObject(source.name);
			clone.components.Clear();
			foreach (Component c in source.components)
			{
				Component copy = (Component)c.MemberwiseClone();
				copy.gameObject = clone;
				clone.components.Add(copy);
				if (copy is Transform)
				{
					clone.transform = (Transform)copy;
					clone.transform.parent = null;
				}
				if (copy is MonoBehaviour)
				{
					((MonoBehaviour)copy).started = false;
				}
			}
			return component != null ? clone.components[source.components.IndexOf(component)] : clone;
		}

		public static void Destroy(Object obj)
		{
			destroying.Add(obj);
		}

		internal static void EndFrame()
		{
			foreach (Object obj in destroying)
			{
				GameObject gameObject = obj as GameObject;
				obj.destroyed = true;
				if (obj is GameObject)
				{
					live.Remove(gameObject);
					// Only this object's own components are marked; Unity's Destroy also destroys
					// the object's children, which this stub leaves live.
					gameObject.components.ForEach(c => c.destroyed = true);
				}
				else
				{
					((Component)obj).gameObject.components.Remove((Component)obj);
				}
			}
			destroying.Clear();
		}

		internal static void Unload()
		{
			live.ForEach(Destroy);
			EndFrame();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject gameObject in live)
			{
				foreach (Component c in gameObject.components)
				{
					if (c is T)
					{
						found.Add((T)(Object)c);
					}
				}
			}
			return found.ToArray();
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform;
		// the layers that Physics.Raycast's mask selects
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			live.Add(this);
		}

		// A template (a prefab) is not live: it gets no messages and is not found; its clones are.
		public void SetActive(bool value)
		{
			live.Remove(this);
			if (value)
			{
				live.Add(this);
			}
		}

		public static GameObject Find(string name)
		{
			return live.Find(o => o.name == name);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)components.Find(c => c is T);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public Light light { get { return GetComponent<Light>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		static List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();
		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		// Calls this behaviour's method of that name (private too) after that much scaled time.
		public void Invoke(string methodName, float time)
		{
			invokes.Add(new KeyValuePair<float, Action>(Time.time + time, () => SendMessage(methodName)));
		}

		/// <summary>
		/// Calls the method on this behaviour only and silently skips a missing one. Unity's
		/// SendMessage reaches every MonoBehaviour on the object and by default reports a missing
		/// receiver.
		/// </summary>
		internal void SendMessage(string methodName)
		{
			if (destroyed || gameObject.destroyed)
			{
				return;
			}
			Type type = GetType();
			string key = type.FullName + "." + methodName;
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
			{
				for (; method == null && type != null; type = type.BaseType)
				{
					method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				messages[key] = method;
			}
			if (method != null)
			{
				method.Invoke(this, null);
			}
		}

		internal static void RunInvokes()
		{
			List<KeyValuePair<float, Action>> due = invokes.FindAll(i => i.Key <= Time.time);
			invokes.RemoveAll(i => i.Key <= Time.time);
			due.ForEach(i => i.Value());
		}

		internal static void ClearInvokes()
		{
			invokes.Clear();
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;

		// Setting the parent keeps the world position and rotation, as in Unity.
		public Transform parent
		{
			get { return parentTransform; }
			// The local scale is left as it was, so the world scale can change; Unity keeps the
			// world scale as well.
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				parentTransform = value;
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		internal Vector3 lossyScale
		{
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
			set
			{
				if (parent == null)
				{
					localPosition = value;
					return;
				}
				Vector3 scale = parent.lossyScale, local = Quaternion.Inverse(parent.rotation) * (value - parent.position);
				localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
			}
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
	}
}
