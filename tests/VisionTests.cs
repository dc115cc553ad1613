/*
 * Drives the camera's display modes through simulated keys, scrolls, scripts and frame runs, and
 * checks the materials, renderers, range label and regions that result. F5 toggles the thermal
 * view, F6 the flow view and F7 the valve-state view. PageDown, PageUp, Delete and T step, cancel
 * and toggle modes. The static helpers read the current mode component, an object's shared
 * material name and the on-screen range label. Each test starts or builds its own scene before
 * pressing keys.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class VisionTests
{
	/// <summary>
	/// Looks the component up on every read, so each check sees whatever the main camera holds at
	/// that moment.
	/// </summary>
	static DisplayModeBase Vision { get { return Camera.main.GetComponent<DisplayModeBase>(); } }
	static string Material(string name) { return Scene.Object(name).renderer.sharedMaterial.name; }
	/// <summary>
	/// Single throws unless exactly one ViewDetail element is on screen, so every Range read also
	/// checks that the label is shown once.
	/// </summary>
	static string Range { get { return Host.Screen.Single(d => d.Style == "ViewDetail").Text; } }

	[Fact]
	public void TheThermalHotkeyRecoloursTaggedObjectsFadesTheRestAndTheNormalViewRestoresThem()
	{
		PlantScene.Options = new PlantScene.Settings();
		PlantScene.Build();
		GameObject gauge = new GameObject("Blast Gauge");
		// Gives the new gauge a Temperature variable of 1500, shown as "{0} Deg C", with bounds
		// 800 and 2000.
		PlantScene.Var(gauge, "Temperature", "1500", "{0} Deg C", 800, 2000);
		PlantScene.Mode(gauge, "Temperature", DisplayMode.Visibility.always);
		Assert.DoesNotContain("Exception", Scene.Log(() => Host.Frame()));
		Scene.Object("Plant Rules").SetActive(false);
		// Shadow receiving is switched off before the view opens, so the later check shows the
		// mode restores false rather than forcing it on.
		Scene.Object("Stove 1 Hot Blast Outlet").renderer.receiveShadows = false;
		Assert.DoesNotContain("Exception", Scene.Log(() => { Host.Key(KeyCode.F5); Host.Run(1); }));
		Assert.True(Scene.Shows("Thermal View"));
		Assert.Equal("1400 Deg C - 2000 Deg C", Range);
		Assert.Equal("Thermal (Instance)", Material("Stove 1"));
		Assert.Equal("Variable (Instance)", Material("Stove 1 Hot Blast Outlet"));
		// A level strictly inside 0.01 to 0.99 shows the thermal material was given a value
		// between the range ends.
		Assert.InRange(Scene.Object("Stove 1").renderer.sharedMaterial.GetFloat("_Level"), 0.01f, 0.99f);
		Assert.Equal("Other", Material("Stove 1 Hot Blast Valve"));
		Assert.Equal("Stoves", Vision.Regions.Single().Region.Name);
		// Scrolling two steps and then back one should leave the Positioner tint alpha 0.01 lower,
		// compared to three decimals.
		Host.Scroll(2);
		float alpha = Scene.Object("Positioner").renderer.sharedMaterial.GetColor("_TintColor").a;
		Host.Scroll(-1);
		Assert.Equal(alpha - 0.01f, Scene.Object("Positioner").renderer.sharedMaterial.GetColor("_TintColor").a, 3);
		InteractionSystem.SetValue("Stove 1.Temperature", "900");
		// The range label is only checked after 2.5 s, by which time the lower bound has followed
		// the new 900 reading.
		Host.Run(2.5f);
		Assert.Equal("900 Deg C - 2000 Deg C", Range);
		Assert.DoesNotContain("Exception", Scene.Log(() => { Host.Key(KeyCode.F5); Host.Run(1); }));
		Assert.False(Scene.Shows("Thermal View"));
		Assert.Equal("Refractory Brick (Instance)", Material("Stove 1"));
		Assert.Equal("Steel (Instance)", Material("Stove 1 Hot Blast Valve"));
		Assert.False(Scene.Object("Stove 1 Hot Blast Outlet").renderer.receiveShadows);
		Assert.False(Camera.main.GetComponent<GlowEffect>().enabled);

		// Re-enters the thermal view, opens Show Connections on Stove 2 and returns. The valve
		// must end with its Steel material.
		Host.Key(KeyCode.F5);
		Host.Run(1);
		new Interactor(Scene.Object("Stove 2")).Interact("Show Connections");
		Host.Run(1.2f);
		Scene.Click("Return");
		Host.Run(1.2f);
		Assert.Equal("Steel (Instance)", Material("Stove 1 Hot Blast Valve"));
	}

	[Fact]
	public void NextPreviousCancelAndTSwitchModes()
	{
		Scene.Start();
		// Two F5 presses 0.1 s apart must toggle the view on and off without an exception and
		// leave no Flare label.
		string log = Scene.Log(() => { Host.Key(KeyCode.F5); Host.Run(0.1f); Host.Key(KeyCode.F5); Host.Run(1.5f); });
		Assert.DoesNotContain("Exception", log);
		Assert.DoesNotContain(Host.Screen, d => d.Text == "Flare");
		Host.Key(KeyCode.PageDown);
		Host.Run(0.1f);
		Assert.Equal("Temperature", Vision.ModeName);
		Host.Key(KeyCode.PageDown);
		Host.Run(1);
		Assert.True(Scene.Shows("Flow View"));
		Host.Key(KeyCode.PageUp);
		Host.Run(1);
		Assert.True(Scene.Shows("Thermal View"));
		// Delete cancels the mode: the name becomes None, the view is inactive and the Positioner
		// gets its Steel material back.
		Host.Key(KeyCode.Delete);
		Host.Run(1);
		Assert.Equal("None", Vision.ModeName);
		Assert.False(Vision.Active);
		Assert.Equal("Steel (Instance)", Material("Positioner"));
		Host.Key(KeyCode.T);
		Host.Run(1);
		Assert.True(Scene.Shows("Thermal View"));
		Host.Key(KeyCode.T);
		Host.Run(1);
		Assert.False(Scene.Shows("Thermal View"));
	}

	[Fact]
	public void RangeTextUsesLookupFormatsEqualBoundsAndNoVisibleObjects()
	{
		Scene.Start();
		Scene.Object("Plant Rules").SetActive(false);
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", "1");
		InteractionSystem.SetValue("Stove 3 Hot Blast Valve.Valve State", "1");
		Host.Key(KeyCode.F7);
		Host.Run(1);
		// With all three valves at 1, the equal bounds collapse into the single lookup label
		// rather than a "min - max" pair.
		Assert.Equal("All Open", Range);
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", "0");
		Host.Run(2.5f);
		// Closing Stove 2 splits the range, and both ends are printed through the lookup names for
		// 0 and 1.
		Assert.Equal("Closed - Open", Range);
		foreach(string outlet in new[] { "Stove 1", "Stove 2", "Stove 3" })
			InteractionSystem.SetValue(outlet + " Hot Blast Outlet.Flow Rate", "40");
		InteractionSystem.SetValue("Cold Blast.Flow Rate", "40");
		Host.Key(KeyCode.F6);
		Host.Run(1);
		Assert.Equal("40 m3/h", Range);
		// With every flow at 40, the label is one value and the Cold Blast level is 0.
		Assert.Equal(0, Scene.Object("Cold Blast").renderer.sharedMaterial.GetFloat("_Level"));
		// Turning the camera to face away leaves nothing in view, and after one frame the label
		// says so.
		Camera.main.transform.rotation = Quaternion.Euler(0, 180, 0);
		Host.Frame();
		Assert.Equal("No Objects Visible", Range);
	}

	[Fact]
	public void DisplayModesShowHideAndSwitchBehavioursPerObject()
	{
		Scene.Start();
		GameObject cutaway = Scene.Object("Stove 2 Cutaway"), stairs = Scene.Object("Stairs"), arrow = Scene.Object("Hot Blast Flow Arrow");
		XTextureSlide slide = arrow.GetComponent<XTextureSlide>();
		Assert.False(cutaway.renderer.enabled);
		Assert.True(stairs.renderer.enabled);
		Host.Key(KeyCode.F6);
		Host.Run(1);
		Assert.True(cutaway.renderer.enabled);
		Assert.False(stairs.renderer.enabled);
		Assert.True(arrow.renderer.enabled);
		Assert.True(slide.enabled);
		// The flow view switches renderers and the arrow's slide behaviour per object, and it
		// reports two regions.
		Assert.Equal(2, Vision.Regions.Count);
		Host.Key(KeyCode.F6);
		Host.Run(1);
		Assert.False(cutaway.renderer.enabled);
		Assert.True(stairs.renderer.enabled);
		Assert.False(arrow.renderer.enabled);
		Assert.False(slide.enabled);
		// After the script disables vision for Stove Area, thermal mode leaves Stove 1 on the
		// Other material.
		Run("<disablevision target=\"Stove Area\"/>");
		Host.Key(KeyCode.F5);
		Host.Run(1);
		Assert.Equal("Other", Material("Stove 1"));
	}

	/// <summary>
	/// Wraps the steps in a script element, clears CameraControl on the returned object and runs
	/// one frame so the script takes effect.
	/// </summary>
	static void Run(string steps) { ScriptSystem.RunScript("<script>" + steps + "</script>").CameraControl = false; Host.Frame(); }

	[Fact]
	public void TheHeatMapWeightsItsLayersIntoUv2AndGivesTheRange()
	{
		Scene.Start();
		HeatMap map = Scene.Object("Stove 3 Dome").GetComponent<HeatMap>();
		Host.Frame();
		Assert.Equal(1400, map.Minimum);
		Assert.Equal(500, map.Maximum);
		Assert.Equal("1400 Deg C", map.MinimumAsString());
		// Flying lets the camera hold a fixed spot above the dome, pitched -90 degrees, while
		// thermal mode runs for three seconds.
		Camera.main.GetComponent<CharacterMotor>().flying = true;
		Camera.main.transform.position = new Vector3(20, 25, 25);
		Camera.main.transform.rotation = Quaternion.Euler(-90, 0, 0);
		Host.Key(KeyCode.F5);
		Host.Run(3);
		Assert.Equal("1400 Deg C - 1900 Deg C", Range);
		Mesh mesh = map.GetComponent<MeshFilter>().sharedMesh;
		Vector2[] uv = mesh.uv;
		// Where uv.x is below 0.5, uv2.x must be 0, otherwise 1, each clamped into 0.001 to 0.999.
		for(int i = 0; i < uv.Length; i++)
			Assert.Equal(Mathf.Clamp(uv[i].x < 0.5f ? 0f : 1f, 0.001f, 0.999f), mesh.uv2[i].x, 3);
		// Setting both layers to 1500 must push every uv2.x down to the 0.001 clamp.
		map.Points[0].Value = map.Points[1].Value = 1500;
		Host.Frame();
		Assert.All(mesh.uv2, v => Assert.Equal(0.001f, v.x));

		// A new cube with two layers, 1000 and 2000, and a fixed view maximum of 4000 must get a
		// uniform uv2.x of 0.375.
		HeatMap overlap = GameObject.CreatePrimitive(PrimitiveType.Cube).AddComponent<HeatMap>();
		overlap.Points = new[] { new HeatMapLayer { Tex = new Texture2D(1, 1), Value = 1000 }, new HeatMapLayer { Tex = new Texture2D(1, 1), Value = 2000 } };
		overlap.FixedRange = true;
		overlap.ViewMaximum = 4000;
		Host.Frame();
		Assert.All(overlap.GetComponent<MeshFilter>().sharedMesh.uv2, v => Assert.Equal(0.375f, v.x, 3));
	}

	[Fact]
	public void RightShiftFadesTheIndicatorsOutAndBackIn()
	{
		Scene.Start();
		GameObject indicator = Scene.Object("Stove 1 Flow Indicator");
		Host.Key(KeyCode.RightShift);
		Host.Run(0.25f);
		// Alpha is read partway through the fade-out, 0.25 s after the key, and must lie between
		// 0.3 and 0.7.
		Assert.InRange(indicator.renderer.sharedMaterial.GetColor("_MainColor").a, 0.3f, 0.7f);
		Host.Run(0.5f);
		// By 0.75 s the indicator can no longer be found. The held reference is kept to read its
		// material again after the second press.
		Assert.Null(Scene.Object("Stove 1 Flow Indicator"));
		Host.Key(KeyCode.RightShift);
		Host.Frame();
		Assert.NotNull(Scene.Object("Stove 1 Flow Indicator"));
		Host.Run(0.6f);
		// Another 0.6 s of fade-in must bring the alpha back to exactly 1.
		Assert.Equal(1, indicator.renderer.sharedMaterial.GetColor("_MainColor").a);
	}
}
