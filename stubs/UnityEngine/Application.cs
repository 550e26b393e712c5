// Stand-in for the Unity engine's application services (Application, Time, Input, Screen,
// PlayerPrefs, Debug, Random, WWW) and the script attributes, as this project's scripts call them.
// Time is simulated: each frame adds 1/targetFrameRate seconds and nothing sleeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// False: the scripts take their device path.
		/// </summary>
		public static bool isEditor
		{
			get { return false; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>
		/// At the end of the frame the scene's objects are destroyed, but those kept by
		/// DontDestroyOnLoad, and the named scene is built.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name, null);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.RequestLoad(name, operation);
			return operation;
		}

		public static void OpenURL(string url)
		{
			Engine.Print("open url " + url);
		}

		/// <summary>
		/// Ends the application at the end of the frame.
		/// </summary>
		public static void Quit()
		{
			Engine.RequestQuit();
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float seconds)
		{
			frameCount++;
			deltaTime = unscaledDeltaTime = seconds;
			time += seconds;
			realtimeSinceStartup += seconds;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0;
			frameCount = 0;
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Input
	{
		/// <summary>
		/// True only in the frame in which the key went down.
		/// </summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.keysDown.Contains(key);
		}

		/// <summary>
		/// The device's key press, as the player delivers it; it lasts the next frame.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			Engine.keysDown.Add(key);
		}
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		LandscapeLeft = 3
	}

	public static class Screen
	{
		private const int LONG_SIDE = 1280;
		private const int SHORT_SIDE = 720;

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		public static int width
		{
			get { return orientation == ScreenOrientation.Portrait ? SHORT_SIDE : LONG_SIDE; }
		}

		public static int height
		{
			get { return orientation == ScreenOrientation.Portrait ? LONG_SIDE : SHORT_SIDE; }
		}
	}

	/// <summary>
	/// Saved in a text file, one key a line, written on every change so that the next run reads
	/// it. The file is PLAYERPREFS_PATH, else player.prefs in the working folder.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "player.prefs";

		private static Dictionary<string, string> _values;
		private static string _loadedPath;

		private static Dictionary<string, string> Values
		{
			get
			{
				if (_values == null || _loadedPath != path)
				{
					_loadedPath = path;
					_values = File.Exists(path)
						? File.ReadAllLines(path).Select(l => l.Split(new[] { '\t' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => Unescape(p[1]))
						: new Dictionary<string, string>();
				}
				return _values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value;
			int number;
			return Values.TryGetValue("i:" + key, out value) && int.TryParse(value, out number) ? number : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set("i:" + key, value.ToString());
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Values.TryGetValue("s:" + key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set("s:" + key, value);
		}

		private static void Set(string key, string value)
		{
			Values[key] = value;
			File.WriteAllLines(path, _values.Select(p => p.Key + "\t" + p.Value.Replace("\\", "\\\\").Replace("\n", "\\n")));
		}

		private static string Unescape(string value)
		{
			return value.Replace("\\n", "\n").Replace("\\\\", "\\");
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Print("log: " + message);
		}

		public static void LogError(object message)
		{
			Engine.Print("error: " + message);
		}

		public static void LogException(Exception exception, Object context)
		{
			Engine.Print("exception: " + exception.Message + (context == null ? "" : " (" + context.name + ")"));
		}
	}

	public static class Random
	{
		private static System.Random _random = new System.Random();

		public static float value
		{
			get { return (float)_random.NextDouble(); }
		}

		/// <summary>
		/// max is left out, unless it equals min.
		/// </summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : _random.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (float)_random.NextDouble() * (max - min);
		}
	}

	public class WWW
	{
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
