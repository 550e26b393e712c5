// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour), written from what this project's scripts call. The frame
// loop that drives these objects is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Base of every engine object. A destroyed object compares equal to null and is false as a
	/// bool, as in Unity.
	/// </summary>
	public class Object
	{
		private string _name = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return (object)o != null && !o.destroyed;
		}

		public override bool Equals(object other)
		{
			return other is Object ? ReferenceEquals(this, other) : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>
		/// Takes effect at the end of the frame; a GameObject takes its children with it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj, false);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.Destroy(obj, true);
		}

		/// <summary>
		/// Copies a prefab: its builder makes the objects anew, named after it with "(Clone)", and
		/// they wake once all of their fields are set.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject prefab = original as GameObject;
			if ((object)prefab == null || prefab.prefabBuild == null)
			{
				throw new NotSupportedException("Only prefabs can be instantiated: " + original);
			}
			GameObject clone = null;
			Engine.Build(() =>
			{
				clone = new GameObject(prefab.name + "(Clone)");
				prefab.prefabBuild(clone);
			});
			return clone;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.persistent = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
		}
	}

	/// <summary>
	/// An object in the scene, or a prefab asset when it is made by Prefab.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool persistent;
		internal Action<GameObject> prefabBuild;

		public string tag { get; set; } = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true)
		{
		}

		private GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (inScene)
			{
				Engine.objects.Add(this);
			}
		}

		/// <summary>
		/// A prefab asset: not in the scene; Instantiate runs build on each new copy.
		/// </summary>
		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			GameObject prefab = new GameObject(name, false);
			prefab.prefabBuild = build;
			return prefab;
		}

		public bool activeSelf
		{
			get { return activeSelfField; }
		}

		public bool activeInHierarchy
		{
			get { return activeSelfField && prefabBuild == null && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelfField = value;
			Engine.ActiveChanged(this, wasActive);
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			found.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, includeInactive, found);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds the [RequireComponent] types first; a component added outside a scene build wakes
		/// at once if its object is active.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(require.type) == null)
				{
					AddComponent(require.type);
				}
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			Engine.FillSerializedFields(component);
			components.Add(component);
			if (Engine.building == 0 && activeInHierarchy && component is MonoBehaviour behaviour)
			{
				Engine.Awake(behaviour);
			}
			return component;
		}

		/// <summary>
		/// Active objects only; "a/b" finds an object b whose parent is a, and a leading "/" asks
		/// for a root.
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			bool fromRoot = path[0] == "";
			path = path.Where(p => p != "").ToArray();
			return path.Length == 0 ? null : Engine.objects.FirstOrDefault(go => go.activeInHierarchy && EndsWith(go, path, fromRoot));
		}

		private static bool EndsWith(GameObject go, string[] path, bool fromRoot)
		{
			Transform t = go.transform;
			for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
			{
				if (t == null || t.gameObject.name != path[i])
				{
					return false;
				}
			}
			return !fromRoot || t == null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}

		/// <summary>
		/// Calls the named method on every script of this object that has one.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				Engine.Send(behaviour, methodName, value == null ? new object[0] : new[] { value });
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Collider2D collider2D
		{
			get { return GetComponent<Collider2D>(); }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	/// <summary>
	/// Position, scale and rotation of an object and its place in the hierarchy. World position is
	/// the sum of the local positions up the chain; rotation and scale do not move children here.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		private Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }

		public Quaternion localRotation
		{
			get { return Quaternion.Euler(localEulerAngles); }
			set { localEulerAngles = value.eulerAngles; }
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// Keeps the world position, as Unity does.
		/// </summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				bool wasActive = gameObject.activeInHierarchy;
				Vector3 world = position;
				if ((object)_parent != null)
				{
					_parent.children.Remove(this);
				}
				_parent = value;
				if ((object)value != null)
				{
					value.children.Add(this);
				}
				position = world;
				Engine.ActiveChanged(gameObject, wasActive);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;

		public bool isActiveAndEnabled
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	/// <summary>
	/// A script. The engine calls its messages (Awake, Start, Update, LateUpdate, OnDestroy, …) by
	/// name, on the most derived declaration, private ones too.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		/// <summary>
		/// Starts the named method, which takes no argument or this one.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Engine.FindMethod(GetType(), methodName, -1);
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, null);
		}

		/// <summary>
		/// Calls the named method after time seconds of game time.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, methodName = methodName, time = Time.time + time });
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.methodName == methodName);
		}
	}
}
