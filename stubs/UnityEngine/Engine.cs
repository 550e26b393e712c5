// Stand-in for the Unity engine's player loop: the part of the engine that wakes objects, calls
// their messages each frame on simulated time, runs coroutines and invokes, plays audio, destroys
// objects and loads scenes. The player in stubs/Player registers the scenes and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Where the engine prints what the screen and the speaker would show.
		/// </summary>
		public static TextWriter output = Console.Out;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<AudioSource> sources = new List<AudioSource>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static int building;

		private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Object> _pendingDestroy = new List<Object>();
		private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		private static string _pendingLevel;
		private static AsyncOperation _loading;
		private static bool _quitRequested;

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string methodName;
			public float time;
		}

		public static bool hasQuit { get; private set; }

		public static void Print(string line)
		{
			output.WriteLine(line);
		}

		public static void RegisterScene(string name, Action build)
		{
			_scenes[name] = build;
		}

		/// <summary>
		/// Destroys whatever a previous run left and starts the clock again.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				DestroyNow(go);
			}
			objects.Clear();
			invokes.Clear();
			sources.Clear();
			keysDown.Clear();
			_coroutines.Clear();
			_pendingDestroy.Clear();
			_pendingLevel = null;
			_loading = null;
			_quitRequested = false;
			hasQuit = false;
			Time.Reset();
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			Application.targetFrameRate = -1;
			Application.loadedLevelName = "";
		}

		/// <summary>
		/// Loads the first scene at once, as the engine does at start.
		/// </summary>
		public static void Start(string sceneName)
		{
			LoadNow(sceneName);
		}

		/// <summary>
		/// Runs one frame. input, if given, runs where the engine reads input: after the clock
		/// moves, before Start and Update.
		/// </summary>
		public static void Frame(Action input = null)
		{
			if (hasQuit)
			{
				return;
			}
			// Unity measures deltaTime from real elapsed time, and a targetFrameRate of -1 lets it
			// run as fast as it can. Here every frame is a fixed step of 1/targetFrameRate
			// seconds, or 1/60 when the rate is not positive, so at 30 a frame adds about 0.0333 s
			// and nothing waits.
			Time.Advance(1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
			if (input != null)
			{
				Guard(input, "input");
			}
			MonoBehaviour[] behaviours = Behaviours();
			foreach (MonoBehaviour b in behaviours)
			{
				if (!b.destroyed && b.awoken && !b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			ForEachRunning(behaviours, "Update");
			RunCoroutines(false);
			foreach (Invocation invocation in invokes.Where(i => i.time <= Time.time).ToArray())
			{
				invokes.Remove(invocation);
				if (invocation.owner)
				{
					Send(invocation.owner, invocation.methodName);
				}
			}
			sources.RemoveAll(s => s.destroyed);
			foreach (AudioSource source in sources.ToArray())
			{
				// In Unity sound plays on the audio system's own clock, apart from frames. Here a
				// source moves on only by the frame's deltaTime, so its timing follows the
				// simulated clock.
				source.Tick(Time.deltaTime);
			}
			ForEachRunning(behaviours, "LateUpdate");
			RunCoroutines(true);
			FlushDestroys();
			if (_loading != null && !_loading.isDone)
			{
				// Unity's progress follows real loading work. Here it rises by 0.05 a frame, held
				// at most 0.9, and the scene loads at the end of the frame in which it reaches
				// 0.9, when LoadNow sets progress to 1 and isDone to true.
				_loading.progress = Math.Min(0.9f, _loading.progress + 0.05f);
				if (_loading.progress >= 0.9f)
				{
					_pendingLevel = _loading.sceneName;
				}
			}
			if (_pendingLevel != null)
			{
				string level = _pendingLevel;
				_pendingLevel = null;
				LoadNow(level);
			}
			keysDown.Clear();
			if (_quitRequested)
			{
				Quit();
			}
		}

		private static void FlushDestroys()
		{
			foreach (Object obj in _pendingDestroy.ToArray())
			{
				DestroyNow(obj);
			}
			_pendingDestroy.Clear();
		}

		private static void ForEachRunning(MonoBehaviour[] behaviours, string message)
		{
			foreach (MonoBehaviour b in behaviours)
			{
				if (!b.destroyed && b.started && b.isActiveAndEnabled)
				{
					Send(b, message);
				}
			}
		}

		private static MonoBehaviour[] Behaviours()
		{
			return objects.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
		}

		/// <summary>
		/// Sends a message to every awake script, as the engine does for OnApplicationPause.
		/// </summary>
		public static void SendToAll(string message, params object[] args)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.awoken && !b.destroyed)
				{
					Send(b, message, args);
				}
			}
		}

		internal static void RequestQuit()
		{
			_quitRequested = true;
		}

		/// <summary>
		/// Sends OnApplicationQuit, then destroys the scene and the kept objects, as the engine does
		/// when the application ends.
		/// </summary>
		public static void Quit()
		{
			if (hasQuit)
			{
				return;
			}
			SendToAll("OnApplicationQuit");
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).OrderBy(o => o.persistent).ToArray())
			{
				DestroyNow(go);
			}
			hasQuit = true;
			Print("quit");
		}

		internal static void RequestLoad(string sceneName, AsyncOperation operation)
		{
			if (!_scenes.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it is not registered.");
				return;
			}
			if (operation == null)
			{
				_pendingLevel = sceneName;
			}
			else
			{
				operation.sceneName = sceneName;
				_loading = operation;
			}
		}

		private static void LoadNow(string sceneName)
		{
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.persistent).ToArray())
			{
				DestroyNow(go);
			}
			Application.loadedLevelName = sceneName;
			Print("scene " + sceneName);
			Build(_scenes[sceneName]);
			// What the scene destroyed in Awake goes before it starts.
			FlushDestroys();
			if (_loading != null)
			{
				_loading.progress = 1;
				_loading.isDone = true;
				_loading = null;
			}
		}

		/// <summary>
		/// Runs a scene or prefab builder; the objects it makes wake only once it is done, so the
		/// fields it sets are in place before Awake.
		/// </summary>
		public static void Build(Action build)
		{
			int first = objects.Count;
			building++;
			try
			{
				build();
			}
			finally
			{
				building--;
			}
			if (building == 0)
			{
				// Unity calls Awake on an active object's scripts as Instantiate or AddComponent
				// makes them. Here only the outermost Build wakes them, all at once in creation
				// order. A nested Build finds building above zero and leaves its objects for that
				// outer one to wake.
				foreach (GameObject go in objects.Skip(first).ToArray())
				{
					WakeUp(go);
				}
			}
		}

		private static void WakeUp(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy)
			{
				return;
			}
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (!b.awoken && !b.destroyed)
				{
					Awake(b);
				}
			}
		}

		internal static void Awake(MonoBehaviour behaviour)
		{
			behaviour.awoken = true;
			Send(behaviour, "Awake");
		}

		/// <summary>
		/// Wakes what became active, and stops the coroutines of what became inactive.
		/// </summary>
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool active = go.activeInHierarchy;
			if (active == wasActive)
			{
				return;
			}
			List<GameObject> subtree = new List<GameObject>();
			Subtree(go, subtree);
			foreach (GameObject child in subtree)
			{
				if (!active)
				{
					_coroutines.RemoveAll(c => ReferenceEquals(c.owner.gameObject, child) && Stop(c));
				}
				else if (building == 0)
				{
					WakeUp(child);
				}
			}
		}

		private static void Subtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
			{
				Subtree(child.gameObject, list);
			}
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if ((object)obj == null || obj.destroyed)
			{
				return;
			}
			if (immediate)
			{
				DestroyNow(obj);
			}
			else
			{
				_pendingDestroy.Add(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if ((object)go == null)
			{
				DestroyComponent((Component)obj);
				return;
			}
			List<GameObject> subtree = new List<GameObject>();
			Subtree(go, subtree);
			foreach (GameObject child in subtree)
			{
				foreach (Component component in child.components.ToArray())
				{
					DestroyComponent(component);
				}
				child.destroyed = true;
				objects.Remove(child);
			}
			if ((object)go.transform.parent != null)
			{
				go.transform.parent.children.Remove(go.transform);
			}
		}

		private static void DestroyComponent(Component component)
		{
			if (component.destroyed)
			{
				return;
			}
			MonoBehaviour behaviour = component as MonoBehaviour;
			if ((object)behaviour != null)
			{
				StopCoroutines(behaviour, null);
				if (behaviour.awoken)
				{
					Send(behaviour, "OnDestroy");
				}
				invokes.RemoveAll(i => ReferenceEquals(i.owner, behaviour));
			}
			component.destroyed = true;
			if (!(component is Transform))
			{
				component.gameObject.components.Remove(component);
			}
		}

		/// <summary>
		/// Serialized fields of string, array and List types start empty, as the engine's
		/// serializer leaves them.
		/// </summary>
		internal static void FillSerializedFields(Component component)
		{
			for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
					if (!serialized || field.GetValue(component) != null)
					{
						continue;
					}
					Type fieldType = field.FieldType;
					if (fieldType == typeof(string))
					{
						field.SetValue(component, "");
					}
					else if (fieldType.IsArray)
					{
						field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
					}
					else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						field.SetValue(component, Activator.CreateInstance(fieldType));
					}
				}
			}
		}

		/// <summary>
		/// The most derived method of that name, public or not; argCount -1 takes any.
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (!_methods.TryGetValue(key, out found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && (argCount < 0 || m.GetParameters().Length == argCount));
				}
				_methods[key] = found;
			}
			return found;
		}

		/// <summary>
		/// Calls a message if the script has it; an exception is printed, as the engine's console
		/// shows it, and the frame goes on.
		/// </summary>
		internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			MethodInfo method = FindMethod(behaviour.GetType(), message, args.Length);
			if (method != null)
			{
				Guard(() => method.Invoke(behaviour, args.Length == 0 ? null : args), behaviour.GetType().Name + "." + message);
			}
		}

		private static void Guard(Action action, string where)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null)
				{
					e = e.InnerException;
				}
				StackFrame frame = new StackTrace(e).GetFrame(0);
				MethodBase thrower = frame == null ? null : frame.GetMethod();
				Print("exception: " + e.GetType().Name + ": " + e.Message + " (in " + where
					+ (thrower == null ? "" : ", thrown by " + thrower.DeclaringType.Name + "." + thrower.Name) + ")");
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				coroutine.done = true;
				return coroutine;
			}
			_coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			_coroutines.RemoveAll(c => ReferenceEquals(c.owner, owner) && (methodName == null || c.methodName == methodName) && Stop(c));
		}

		private static bool Stop(Coroutine coroutine)
		{
			coroutine.done = true;
			return true;
		}

		private static void Step(Coroutine coroutine)
		{
			bool more = false;
			Guard(() => more = coroutine.routine.MoveNext(), coroutine.owner.GetType().Name + " coroutine");
			if (!more || coroutine.done)
			{
				coroutine.done = true;
				_coroutines.Remove(coroutine);
				return;
			}
			object wait = coroutine.routine.Current;
			coroutine.frame = Time.frameCount;
			if (wait is WaitForSeconds)
			{
				coroutine.resumeTime = Time.time + ((WaitForSeconds)wait).seconds;
			}
			else if (wait is IEnumerator)
			{
				wait = StartCoroutine(coroutine.owner, (IEnumerator)wait, null);
			}
			coroutine.wait = wait;
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame)
				{
					continue;
				}
				bool ready = endOfFrame || (c.frame < Time.frameCount
					&& (!(c.wait is WaitForSeconds) || Time.time >= c.resumeTime)
					&& (!(c.wait is Coroutine) || ((Coroutine)c.wait).done)
					&& (!(c.wait is AsyncOperation) || ((AsyncOperation)c.wait).isDone));
				if (ready)
				{
					Step(c);
				}
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object wait;
		internal float resumeTime;
		internal int frame;
		internal bool done;
	}

	/// <summary>
	/// A scene load in progress; a coroutine that yields it waits until the scene is in.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;

		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}
}
