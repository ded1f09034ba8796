// The start of the game: it plays the engine's part. It builds the scenes, runs the frames and
// reads commands from standard input, one a line, and prints what the screen shows.
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public const int kLevels = 70;

	public static int Main(string[] args)
	{
		string prefs = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "player.prefs";
		Start(prefs, Console.Out);
		int scene = args.Length > 0 ? int.Parse(args[0]) : 0;
		Engine.LoadScene(scene);
		string line;
		while (!Engine.quitting && (line = Console.ReadLine()) != null)
			Command(line.Trim());
		if (!Engine.quitting)
			Engine.Run(1);
		return 0;
	}

	// A fresh engine with the game's scenes, printing what the screen shows to 'output'.
	public static void Start(string prefsPath, TextWriter output)
	{
		Engine.Reset(prefsPath);
		Scenes.RegisterAll(kLevels);
		Engine.SceneLoaded += level => output.WriteLine("scene " + level);
		Engine.TextChanged += (mesh, text) => output.WriteLine("text " + mesh.name + ": " + text.Replace("\n", " / "));
		Engine.SoundStarted += (source, clip) => output.WriteLine("play " + clip.name);
		Engine.Logged += message => output.WriteLine("log " + message);
	}

	// Runs one command line: wait S, press KEY, hold KEY S or click NAME.
	public static void Command(string line)
	{
		if (line.Length == 0)
			return;
		string[] words = line.Split(' ');
		float seconds;
		if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], out seconds))
		{
			Engine.Run(seconds);
		}
		else if (words[0] == "press" && words.Length == 2)
		{
			Input.SetKey(words[1], true);
			Engine.Frame();
			Input.SetKey(words[1], false);
		}
		else if (words[0] == "hold" && words.Length == 3 && float.TryParse(words[2], out seconds))
		{
			Input.SetKey(words[1], true);
			Engine.Run(seconds);
			Input.SetKey(words[1], false);
		}
		else if (words[0] == "click" && words.Length > 1)
		{
			string name = line.Substring(6).Trim();
			GameObject target = FindClickable(name);
			if (target == null)
			{
				Console.WriteLine("nothing to click named " + name);
				return;
			}
			Input.SetMouseButton(true);
			Engine.SendMouse(target, "OnMouseEnter");
			Engine.SendMouse(target, "OnMouseOver");
			Engine.SendMouse(target, "OnMouseDown");
			Engine.Frame();
			Input.SetMouseButton(false);
			Engine.SendMouse(target, "OnMouseUp");
			Engine.SendMouse(target, "OnMouseExit");
			Engine.Frame();
		}
		else
		{
			Console.WriteLine("cannot read: " + line);
		}
	}

	// The live object of that name, or else the one with a collider that shows that text.
	static GameObject FindClickable(string name)
	{
		GameObject named = GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
		if (named != null)
			return named;
		foreach (TextMesh mesh in (TextMesh[])Object.FindObjectsOfType(typeof(TextMesh)))
			if (mesh.text == name && mesh.collider != null)
				return mesh.gameObject;
		return null;
	}
}
