using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the game from the player's start, with its own settings file.
public sealed class Run : IDisposable
{
	public readonly StringWriter Output = new StringWriter();
	readonly string m_Prefs = Path.GetTempFileName();
	readonly TextWriter m_Console = Console.Out;
	public string Prefs { get { return m_Prefs; } }

	public Run(int scene = 0, Action setup = null, bool fullVersion = false)
	{
		File.WriteAllText(m_Prefs, "");
		// Static state that a fresh process would not have.
		SetStatic(typeof(MapInfo), "m_Levels", null);
		SetStatic(typeof(MapInfo), "m_CurrChapter", -1);
		SetStatic(typeof(MapInfo), "m_CurrLevel", 0);
		SetStatic(typeof(MapInfo), "m_ChapterStart", new int[11]);
		SetStatic(typeof(MapInfo), "m_ChapterTitles", new string[11]);
		SetStatic(typeof(StatsFile), "singletonVariable", null);
		Application.isPanther = fullVersion;
		Program.Start(m_Prefs, Output);
		// What the game writes to the console shows with the rest, as in the player.
		Console.SetOut(Output);
		if (setup != null) setup();
		Engine.LoadScene(scene);
	}

	public void Do(params string[] commands) { foreach (string c in commands) Program.Command(c); }
	public bool Saw(string line) { return Output.ToString().Contains(line + Environment.NewLine); }
	public void Forget() { Output.GetStringBuilder().Clear(); }

	// Intro, then a click on the demo loop: the main menu.
	public void ToMenu() { Do("wait 9", "click demoloop", "wait 1"); }

	// ADVENTURE, the chapter welcome, and the first level until play starts.
	public void ToFirstLevel() { ToMenu(); Do("press return", "wait 2", "click Continue", "wait 14"); }

	public static GameManager Game { get { return GameManager.singleton; } }
	public static BallController Ball { get { return BallController.GetBall(); } }
	public static GameObject Named(string name) { return GameObject.Find(name); }

	// The live object showing that text.
	public static GameObject Showing(string text)
	{
		foreach (TextMesh mesh in (TextMesh[])Object.FindObjectsOfType(typeof(TextMesh)))
			if (mesh.text == text) return mesh.gameObject;
		return null;
	}

	public static void MoveBall(Vector3 position, Vector3 velocity)
	{
		Ball.rigidbody.position = position;
		Ball.rigidbody.velocity = velocity;
	}

	public static object Get(object target, string field)
	{
		return Find(target.GetType(), field).GetValue(target);
	}

	public static void Set(object target, string field, object value)
	{
		Find(target.GetType(), field).SetValue(target, value);
	}

	static FieldInfo Find(Type type, string field)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) return f;
		}
		throw new ArgumentException(field);
	}

	static void SetStatic(Type type, string field, object value) { Find(type, field).SetValue(null, value); }
	public static object Static(Type type, string field) { return Find(type, field).GetValue(null); }

	public void Dispose() { Console.SetOut(m_Console); File.Delete(m_Prefs); }
}
