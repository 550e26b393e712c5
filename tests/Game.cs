using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game in the console player on typed commands, as a user would, and returns what it
/// printed. An Action among the commands runs between them, as a call from outside the game.
/// </summary>
public static class Game
{
	public const string TO_HOME = "wait 8";

	public static string NewPrefs()
	{
		return Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N") + ".prefs");
	}

	public static string Play(params object[] commands)
	{
		return PlayWith(NewPrefs(), commands);
	}

	public static string PlayWith(string prefs, params object[] commands)
	{
		PlayerPrefs.path = prefs;
		StringWriter output = new StringWriter();
		Program.Run(new Script(commands), output);
		return output.ToString();
	}

	private class Script : TextReader
	{
		private readonly Queue<object> _commands;

		public Script(object[] commands)
		{
			_commands = new Queue<object>(commands);
		}

		public override string ReadLine()
		{
			while (_commands.Count > 0 && _commands.Peek() is Action)
			{
				((Action)_commands.Dequeue())();
			}
			return _commands.Count > 0 ? (string)_commands.Dequeue() : null;
		}
	}

	/// <summary>
	/// The text printed after the last line that contains marker.
	/// </summary>
	public static string After(string output, string marker)
	{
		return output.Substring(output.LastIndexOf(marker, StringComparison.Ordinal));
	}
}
