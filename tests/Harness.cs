// Runs the game in-process as the example does: a new start resets the engine and the game's static
// state (as a new process would) and keeps the player's data folder, so progress survives restarts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	// No test asks the internet: the connection check goes to a closed port here unless a test points it at its own listener.
	static readonly bool Offline = SetOffline();
	static bool SetOffline() { Environment.SetEnvironmentVariable("CONNECTION_CHECK_URL", "http://127.0.0.1:9/"); return true; }

	static readonly Dictionary<FieldInfo, object> Statics = new[] { typeof(GameController).Assembly, typeof(GameObject).Assembly }
		.SelectMany(a => a.GetTypes()).Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsInitOnly && !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));

	public static string DataDir;

	/// <summary>A first start on a new machine.</summary>
	public static void NewInstall(string _lang = "en_US.UTF-8")
	{
		DataDir = Path.Combine(Path.GetTempPath(), "racing-test-" + Guid.NewGuid().ToString("N"));
		Start(_lang);
	}

	/// <summary>Starts the game again over the same data, as a new process.</summary>
	public static void Start(string _lang = "en_US.UTF-8")
	{
		foreach (var s in Statics) s.Key.SetValue(null, s.Value);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Environment.SetEnvironmentVariable("LANG", _lang);
		EngineHost.Reset();
		Scenes.Register();
		Application.LoadLevel(0);
		EngineHost.Frame();
	}

	public static void Do(params string[] _commands) { foreach (string c in _commands) Program.Command(c); }

	public static T One<T>() where T : Component { return Scenes.Components(null).OfType<T>().First(); }

	public static string[] Texts() { return Program.VisibleTexts(); }

	public static bool Shows(string _text) { return Texts().Any(t => t.Contains(_text)); }

	/// <summary>A new game played through the intro and its first race, won by the race's scripted trouble, back to the garage.</summary>
	public static void NewGameInGarage(string _lang = "en_US.UTF-8")
	{
		NewInstall(_lang);
		FirstRaceToGarage();
	}

	public static void FirstRaceToGarage()
	{
		Story();
		Do("wait 4");
		Story();
		Do("touch Player/Collider SecondRaceTroubleTrigger", "wait 5");
		Story();
		Do("wait 1");
		Story();
	}

	/// <summary>Clicks through the story on screen until it ends.</summary>
	public static void Story()
	{
		FieldInfo scene = typeof(StoryDatabase).GetField("CurrentScene", BindingFlags.Instance | BindingFlags.NonPublic);
		for (int i = 0; i < 60 && Object.FindObjectOfType<StoryDatabase>() != null && scene.GetValue(Object.FindObjectOfType<StoryDatabase>()) != null; i++)
			Do("click StoryPattern/Button");
	}
}
