/*
 * Starts the scene, runs one second of frames and checks the opening screen: the Core view, an
 * open tab button, a valve's initial state, the camera's InteractionSystem and several described
 * objects with their text, scrolled arrow material, looping fan sound, unlit lamp, placement and
 * bounds. It then presses 2 and checks that a valve stem animation is playing half a second later.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheSceneStartsAndTheFirstFramesDraw()
	{
		Scene.Start();
		Host.Run(1);
		Assert.True(Scene.Shows("Core"));
		Assert.Contains(Host.Screen, d => d.Kind == "Button" && d.Style == "TabButtonOpen");
		Assert.Equal("1", Scene.Value("Stove 1 Hot Blast Valve.Valve State"));
		Assert.NotNull(Camera.main.GetComponent<InteractionSystem>());
		// ToArray takes one snapshot of the descriptions, which the next five checks share.
		string[] objects = PlantScene.Describe().ToArray();
		Assert.Contains(objects, o => o.StartsWith("Gauge Title at ") && o.EndsWith(", text \"Temperature\""));
		Assert.Contains(objects, o => o.StartsWith("Cold Blast Flow Arrow at ") && o.Contains("materials Cold Arrow (Instance) offset (0.0, -0.5)"));
		Assert.Contains(objects, o => o.StartsWith("Stove 3 Burner Fan at ") && o.EndsWith(", sound fan-run (looping)"));
		Assert.Contains(objects, o => o.StartsWith("Inspection Lamp at ") && o.EndsWith(", light off"));
		Assert.Contains(objects, o => o.StartsWith("Crossover Main at (-20.0, 0.0, 20.0), rotation (") && o.Contains("0.0, 180.0, 0.0), screen") && o.Contains("bounds (-20.8, 0.0, 3.0) to (-19.2, 9.7, 20.8)"));
		Host.Key(KeyCode.Alpha2);
		Host.Run(0.5f);
		Assert.Contains(PlantScene.Describe(), o => o.StartsWith("Stove 2 Valve Stem at ") && o.EndsWith(", playing Stem Travel at 0.52 s"));
	}
}
