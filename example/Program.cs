// The engine's part, and no more: registers how the game's three scenes are built, loads scene 0,
// runs the frames and passes a player's typed commands on, as the engine passes on input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Reads the player's commands from standard input, one per line, and turns each into a call on
/// EngineHost or on a component in the scene.
/// </summary>
public static class Program
{
	const string Help = "commands: call Type.Method [args] [on Object] | click Object | key KeyCode | touch A B | leave A B | wait Seconds [FrameSeconds] | texts | quit";

	/// <summary>
	/// Scenes are registered before LoadLevel(0), so the builder for index 0 exists when that scene
	/// loads. One frame then runs before the help line and the first command.
	/// </summary>
	public static int Main(string[] _args)
	{
		Scenes.Register();
		Application.LoadLevel(0);
		EngineHost.Frame();
		Console.WriteLine(Help);
		string line;
		// Stops at the end of input, where ReadLine gives null, or once EngineHost reports that
		// the game is quitting.
		while (!EngineHost.Quitting && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped, so a file of commands can carry
			// its own notes.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			// Only reading errors are caught here: "key" alone fails on w[1], "key Foo" fails in
			// Enum.Parse and "wait x" fails in float.Parse. Any other exception ends the run.
			try { Command(line); }
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) { Console.WriteLine("can't read that: " + e.Message + "; " + Help); }
		}
		// When the input runs out first, the game is still quit.
		if (!EngineHost.Quitting) Application.Quit();
		return 0;
	}

	/// <summary>Passes one command on to the game and runs a frame after it.</summary>
	public static void Command(string _line)
	{
		string[] w = _line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "call": Call(w.Skip(1).ToArray()); break;
			case "click": { GameObject go = Scenes.Find(Rest(w, 1), true); if (Missing(go, Rest(w, 1))) return; EngineHost.Click(go); break; }
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
			case "touch":
			case "leave":
			{
				GameObject a = Scenes.Find(w[1], false), b = Scenes.Find(w[2], false);
				if (Missing(a, w[1]) || Missing(b, w[2])) return;
				EngineHost.Touch(a, b, w[0] == "leave");
				break;
			}
			// wait returns without the extra frame at the end of Command. Both numbers are read
			// with the invariant culture, so "0.5" needs a dot.
			case "wait": EngineHost.Run(float.Parse(w[1], CultureInfo.InvariantCulture), w.Length > 2 ? float.Parse(w[2], CultureInfo.InvariantCulture) : EngineHost.FrameTime); return;
			case "texts": PrintTexts(); return;
			case "quit": Application.Quit(); return;
			default: Console.WriteLine("no such command: " + w[0] + "; " + Help); return;
		}
		// Only call, click, key, touch and leave reach this frame; every other case has returned.
		EngineHost.Frame();
	}

	/// <summary>
	/// For example, ["click","Main","Camera"] from 1 gives "Main Camera", so names with spaces work
	/// wherever Rest is used.
	/// </summary>
	static string Rest(string[] _w, int _from) { return string.Join(" ", _w.Skip(_from)); }

	static bool Missing(object _o, string _name)
	{
		if (_o != null) return false;
		Console.WriteLine("nothing named " + _name + " here");
		return true;
	}

	// A handler a button in the scene is wired to: call Type.Method args [on Object].
	static void Call(string[] _w)
	{
		// For example, "Shop.Set 3 on Canvas" gives on = 2, args ["3"] and the object "Canvas".
		// Without "on", every word after the first is an argument.
		int on = Array.IndexOf(_w, "on");
		string[] args = _w.Skip(1).Take((on < 0 ? _w.Length : on) - 1).ToArray();
		string[] tm = _w[0].Split('.');
		Component target = Scenes.Components(on < 0 ? null : Scenes.Find(Rest(_w, on + 1), false))
			.FirstOrDefault(c => c.GetType().Name == tm[0]);
		// Takes the first public method with that name whose required parameters number no more
		// than the arguments and whose total parameters number no fewer. So M(int a, int b = 2)
		// accepts one or two arguments.
		MethodInfo m = target == null ? null : target.GetType().GetMethods()
			.FirstOrDefault(x => x.Name == tm[1] && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
		if (Missing(m, _w[0])) return;
		ParameterInfo[] ps = m.GetParameters();
		// Arguments go to parameters by position; trailing parameters with no argument take their
		// default values.
		object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
		// An exception from the handler itself arrives wrapped; it is recorded and logged so the
		// run goes on. Conversion errors thrown before Invoke reach Main's catch instead.
		try { m.Invoke(target, values); }
		catch (TargetInvocationException e) { EngineHost.Errors.Add(e.InnerException); Debug.LogError(e.InnerException); }
	}

	static object Convert(string _s, Type _t)
	{
		// Enum names match case-insensitively. Other types go through ChangeType with the
		// invariant culture, e.g. "1.5" to float or "true" to bool.
		if (_t.IsEnum) return Enum.Parse(_t, _s, true);
		return System.Convert.ChangeType(_s, _t, CultureInfo.InvariantCulture);
	}

	/// <summary>The texts a player sees: every active, non-empty Text.</summary>
	public static void PrintTexts()
	{
		foreach (string t in VisibleTexts()) Console.WriteLine("  " + t);
	}

	public static string[] VisibleTexts()
	{
		// Keeps enabled Texts with non-empty text. Each line is the object's name in brackets,
		// then its text with line breaks shown as " / ", e.g. "[Title] a / b".
		return Object.FindObjectsOfType<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text))
			.Select(t => "[" + t.name + "] " + t.text.Replace("\n", " / ")).ToArray();
	}
}
