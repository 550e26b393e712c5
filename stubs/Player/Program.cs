// Stand-in for the Unity host that loads the game's scripts: a console player. It builds each
// scene and prefab in code (Scenes.cs, Prefabs.cs), starts the game at the splash scene, runs the
// frames on the stand-in engine, takes the user's input as typed commands, one a line, and prints
// what the screen would show. The end of the input quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const string HELP = "commands: click PATH | type PATH TEXT | submit PATH | back | wait SECONDS | screen | pause | resume | quit";

	public static void Main()
	{
		Run(Console.In, Console.Out);
	}

	/// <summary>
	/// Plays one run of the game on the commands read from input.
	/// </summary>
	public static void Run(TextReader input, TextWriter output)
	{
		Engine.output = output;
		Engine.Reset();
		UICamera.onClick = null;
		Prefabs.Register();
		Scenes.Register();
		Engine.Start(Names.CRYSTAL_FANTASY_SPLASH_SCENE);

		string line;
		while (!Engine.hasQuit && (line = input.ReadLine()) != null)
		{
			Execute(line.Trim());
		}
		Engine.Frame(Application.Quit);
	}

	private static void Execute(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string command = words.Length > 0 ? words[0] : "";
		GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		float seconds;

		if (command == "" || command.StartsWith("#"))
		{
			return;
		}
		Engine.Print("> " + line);
		if ((command == "click" || command == "type" || command == "submit") && target == null)
		{
			Engine.Print(words.Length > 1 ? "no active object at " + words[1] : "which object? " + HELP);
		}
		else if (command == "click")
		{
			Collider2D collider = target.GetComponent<Collider2D>();
			if (collider == null || !collider.enabled)
			{
				Engine.Print(words[1] + " takes no clicks");
			}
			else
			{
				Engine.Frame(() => UICamera.Click(target));
			}
		}
		else if ((command == "type" || command == "submit") && target.GetComponent<UIInput>() == null)
		{
			Engine.Print(words[1] + " is not an input");
		}
		else if (command == "type" && words.Length == 3)
		{
			UIInput field = target.GetComponent<UIInput>();
			Engine.Frame(() =>
			{
				// NGUI's UIInput reads typed characters from Input.inputString as frames pass.
				// Here the whole text goes into the field within one frame, one character at a
				// time, after the field is marked selected.
				field.isSelected = true;
				foreach (char c in words[2])
				{
					field.value += c;
				}
			});
		}
		else if (command == "submit")
		{
			Engine.Frame(target.GetComponent<UIInput>().Submit);
		}
		else if (command == "back" && words.Length == 1)
		{
			// This command stands in for the device's back key, which Unity reports as
			// KeyCode.Escape. One frame then runs so that scripts can see the key.
			Input.PressKey(KeyCode.Escape);
			Engine.Frame();
		}
		else if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0)
		{
			// Frames run only when a command asks for them, where the Unity player runs them on
			// its own. This loop keeps running frames until Time.time is within 0.0001 of the
			// target or the game quits.
			for (float end = Time.time + seconds; Time.time < end - 0.0001f && !Engine.hasQuit;)
			{
				Engine.Frame();
			}
		}
		else if (command == "pause" || command == "resume")
		{
			// Unity sends OnApplicationPause to scripts when the app goes to the background or
			// comes back; here the typed command stands in for that event, with true for pause and
			// false for resume.
			Engine.Frame(() => Engine.SendToAll("OnApplicationPause", command == "pause"));
		}
		else if (command == "quit")
		{
			Engine.Frame(Application.Quit);
		}
		else if (command == "screen")
		{
			PrintScreen();
		}
		else
		{
			Engine.Print("unknown command: " + line + "; " + HELP);
		}
	}

	/// <summary>
	/// The scene, the open overlays, then each object that shows something, by the path that
	/// click takes.
	/// </summary>
	public static void PrintScreen()
	{
		InterfaceStateMachine states = InterfaceStateMachine.Instance;
		Engine.Print("scene " + Application.loadedLevelName + "; overlays: "
			+ (states != null && states.HasActiveState ? string.Join(", ", states.Prefabs) : "none") + "; playing: "
			+ string.Join(", ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && s.clip != null)
				.Select(s => Format("{0} {1:0.00}{2}", s.clip.name, s.volume, s.mute ? " muted" : ""))));
		foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
		{
			PrintObject(root, root.name);
		}
	}

	private static void PrintObject(Transform t, string path)
	{
		List<string> shows = Describe(t.gameObject);
		if (shows.Count > 0)
		{
			Engine.Print("  " + path + ": " + string.Join(", ", shows));
		}
		foreach (Transform child in t)
		{
			if (child.gameObject.activeSelf)
			{
				PrintObject(child, path + "/" + child.name);
			}
		}
	}

	private static List<string> Describe(GameObject go)
	{
		List<string> shows = new List<string>();
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget != null && !widget.isVisible)
		{
			return shows;
		}
		UILabel label = go.GetComponent<UILabel>();
		UI2DSprite sprite = go.GetComponent<UI2DSprite>();
		UITexture texture = go.GetComponent<UITexture>();
		UIToggle toggle = go.GetComponent<UIToggle>();
		UIInput input = go.GetComponent<UIInput>();
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		UIButton button = go.GetComponent<UIButton>();
		SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
		ParticleSystem particles = go.GetComponent<ParticleSystem>();
		Animator animator = go.GetComponent<Animator>();

		if (renderer != null && renderer.color.a <= 0.001f)
		{
			return shows;
		}
		if (button != null)
		{
			shows.Add(button.state == UIButtonColor.State.Disabled ? "button, disabled" : "button");
		}
		if (label != null)
		{
			shows.Add("\"" + label.text.Replace("\n", " / ") + "\"");
		}
		Sprite shown = sprite != null ? sprite.sprite2D : renderer != null ? renderer.sprite : null;
		if (shown != null)
		{
			if (shown.name != go.name || button == null)
			{
				shows.Add(shown.name == go.name ? "sprite" : "sprite " + shown.name);
			}
		}
		if (texture != null)
		{
			shows.Add(texture.mainTexture != null ? "texture " + texture.mainTexture.width + "x" + texture.mainTexture.height : "no texture");
		}
		if (toggle != null)
		{
			shows.Add(toggle.value ? "on" : "off");
		}
		if (input != null)
		{
			shows.Add("input \"" + input.value + "\"");
		}
		if (bar != null)
		{
			shows.Add(Format("progress {0:0.00}", bar.value));
		}
		if (particles != null && particles.isPlaying)
		{
			shows.Add("particles");
		}
		if (animator != null)
		{
			shows.Add(animator.enabled ? "animation" : "animation, paused");
		}
		float alpha = widget != null ? widget.finalAlpha : renderer != null ? renderer.color.a : 1;
		if (shows.Count > 0 || widget != null)
		{
			if (alpha < 0.995f)
			{
				shows.Add(Format("alpha {0:0.00}", alpha));
			}
			if (widget != null && (widget.color.r < 0.995f || widget.color.g < 0.995f || widget.color.b < 0.995f))
			{
				shows.Add(Format("color {0:0.00},{1:0.00},{2:0.00}", widget.color.r, widget.color.g, widget.color.b));
			}
			if (widget != null && (widget.leftAnchor.absolute != 0 || widget.rightAnchor.absolute != 0))
			{
				shows.Add(Format("anchors {0}{1:+0;-0}..{2}{3:+0;-0}", widget.leftAnchor.relative, widget.leftAnchor.absolute, widget.rightAnchor.relative, widget.rightAnchor.absolute));
			}
			if (Math.Abs(go.transform.localScale.x - 1) > 0.005f)
			{
				shows.Add(Format("scale {0:0.00}", go.transform.localScale.x));
			}
			float turned = (go.transform.localEulerAngles.z % 360 + 360) % 360;
			if (turned > 0.5f && turned < 359.5f)
			{
				shows.Add(Format("turned {0:0}", turned));
			}
		}
		return shows;
	}

	private static string Format(string format, params object[] args)
	{
		return string.Format(CultureInfo.InvariantCulture, format, args);
	}
}
