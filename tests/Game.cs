using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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

	/// <summary>
	/// From the start to the portal scene, through the game mode's button and the roulette.
	/// </summary>
	public static object[] ToPortal(string modeButton, params object[] then)
	{
		object[] path = { TO_HOME, "click newGameButton", "wait 1.5", "click " + modeButton, "wait 1.5", "click roulette", "wait 11", "click playButton", "wait 1.5" };
		object[] all = new object[path.Length + then.Length];
		path.CopyTo(all, 0);
		then.CopyTo(all, path.Length);
		return all;
	}

	/// <summary>
	/// The three crystals of a player, then the winner's confirmation.
	/// </summary>
	public static object[] WinMatch(int player)
	{
		string block = "player" + player + "Block/";
		return new object[] { "click " + block + "yellowCrystalToggle", "click " + block + "blueCrystalToggle", "click " + block + "redCrystalToggle", "wait 1", "click confirmButton", "wait 2" };
	}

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
	/// What each screen command printed, in order.
	/// </summary>
	public static string[] Screens(string output)
	{
		return output.Split(new[] { "> screen" }, StringSplitOptions.None).Skip(1).Select(s => s.Split(new[] { "\n> " }, StringSplitOptions.None)[0]).ToArray();
	}

	/// <summary>
	/// The scenes loaded, in order.
	/// </summary>
	public static string[] Scenes(string output)
	{
		return Regex.Matches(output, "^scene (\\w+)\r?$", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
	}

	/// <summary>
	/// The text from the first start to the first end after it.
	/// </summary>
	public static string Between(string output, string start, string end)
	{
		int from = output.IndexOf(start, StringComparison.Ordinal);
		return output.Substring(from, output.IndexOf(end, from, StringComparison.Ordinal) - from);
	}

	/// <summary>
	/// The text printed after the last line that contains marker.
	/// </summary>
	public static string After(string output, string marker)
	{
		return output.Substring(output.LastIndexOf(marker, StringComparison.Ordinal));
	}
}
