// The start: builds the plant scene, then reads commands from standard input and does Unity's part (frame loop, input, screen).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// Each flag is true when its exact word appears anywhere among the arguments; order does
		// not matter and other words are ignored.
		PlantScene.Options = new PlantScene.Settings
		{
			CompiledRules = args.Contains("compiled"),
			ClickUI = args.Contains("clickui"),
			View = args.Contains("view"),
			Touchscreen1 = args.Contains("touchscreen1"),
			GoToScene = args.Contains("gotoscene"),
		};
		PlantScene.Build();
		Console.WriteLine("Plant scene started (" + (PlantScene.Options.CompiledRules ? "compiled rules" : "rules file") + "). Commands: wait S, key K [S], mouse X Y, click X Y, drag X Y S, type TEXT, scroll N, touch ID began|moved|ended X Y, show, values, objects, quit");
		string line;
		// The loop stops at end of input, when the scene asks to quit during a command, or when
		// Run returns false for quit.
		while(!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped so runs of spaces make no empty words; a blank line or one
			// starting with # is skipped.
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if(w.Length == 0 || w[0].StartsWith("#")) continue;
			try
			{
				if(!Run(w, line.Trim())) break;
			}
			catch(Exception e) when(e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("? " + line.Trim() + ": " + e.Message);
			}
		}
		if(Host.QuitRequested) Console.WriteLine("Application quit.");
		return 0;
	}

	/// <summary>
	/// Invariant culture, so 0.5 parses the same in any locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static bool Run(string[] w, string line)
	{
		switch(w[0])
		{
			case "wait": Host.Run(F(w[1])); break;
			case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w.Length > 2 ? F(w[2]) : 0); break;
			case "mouse": Host.Mouse(F(w[1]), F(w[2])); break;
			case "click": Host.Click(F(w[1]), F(w[2])); break;
			case "drag": Host.Drag(F(w[1]), F(w[2]), w.Length > 3 ? F(w[3]) : 0.5f); break;
			// Takes the raw text after the command word, so inner spaces survive; a typed
			// backslash-b pair becomes a backspace character.
			case "type": Host.Type(line.Substring(4).TrimStart().Replace("\\b", "\b")); break;
			case "scroll": Host.Scroll(F(w[1])); break;
			case "touch": Host.Touch(int.Parse(w[1]), Phase(w[2]), F(w[3]), F(w[4])); break;
			case "show": foreach(GUI.Drawn d in Host.Screen) Console.WriteLine(d); break;
			case "values": foreach(string v in PlantScene.Values()) Console.WriteLine(v); break;
			case "objects": foreach(string o in PlantScene.Describe()) Console.WriteLine(o); break;
			case "quit": return false;
			default: Console.WriteLine("? unknown command: " + line); break;
		}
		return true;
	}

	static TouchPhase Phase(string s)
	{
		switch(s)
		{
			case "began": return TouchPhase.Began;
			case "moved": return TouchPhase.Moved;
			case "ended": return TouchPhase.Ended;
		}
		throw new ArgumentException("phase is began, moved or ended");
	}
}
