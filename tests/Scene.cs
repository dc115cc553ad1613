/*
 * Builds the plant scene from settings and runs one frame, then gives tests small helpers. They
 * read values by path, check and click drawn text, find objects, click an object where the camera
 * shows it, and capture what gets logged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's plant scene as the program does, and reads what it shows.</summary>
public static class Scene
{
	public static void Start(bool compiled = false, bool clickUI = false)
	{
		Start(new PlantScene.Settings { CompiledRules = compiled, ClickUI = clickUI });
	}
	public static void Start(PlantScene.Settings options)
	{
		// Options must be set before Build, and one frame runs before any test reads the scene.
		PlantScene.Options = options;
		PlantScene.Build();
		Host.Frame();
	}

	public static string Value(string name) { return InteractionSystem.GetValue(name); }
	/// <summary>
	/// float.Parse throws on the empty string that an unknown path returns.
	/// </summary>
	public static float Number(string name) { return float.Parse(InteractionSystem.GetValue(name)); }
	public static bool Shows(string text) { return Host.Screen.Any(d => d.Text == text); }
	public static GUI.Drawn Find(string text) { return Host.Screen.First(d => d.Text == text); }
	public static void Click(string text, int which = 0)
	{
		// which picks among several drawn items with the same text, and ElementAt throws if there
		// are fewer.
		Rect r = Host.Screen.Where(d => d.Text == text).ElementAt(which).Rect;
		Host.Click(r.center.x, r.center.y);
		Host.Frame();
	}
	public static GameObject Object(string name) { return GameObject.Find(name); }

	/// <summary>Clicks an object where the camera shows it.</summary>
	public static void ClickOn(string name)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(Object(name).transform.position);
		// Screen points count y from the bottom, so y is flipped before the click.
		Host.Click(p.x, UnityEngine.Screen.height - p.y);
	}

	/// <summary>Everything logged while the action runs.</summary>
	public static string Log(System.Action action)
	{
		System.Text.StringBuilder log = new System.Text.StringBuilder();
		System.Action<string> was = Debug.Output;
		// Output is restored in finally, so a throwing action still puts the previous output back,
		// and nested captures keep the outer one.
		Debug.Output = s => log.AppendLine(s);
		try { action(); }
		finally { Debug.Output = was; }
		return log.ToString();
	}
}
