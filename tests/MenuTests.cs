/*
 * Exercises the side menu and the find tools reached from it. The menu has sections for views,
 * options, systems and search, and the Find Route, Walk To and Go To actions work on a search
 * result or on an Interactor's sub items. The helpers open the menu through the tab button, expand
 * a section by clicking its title, type into the search field and walk the nested Find... list by
 * index. Tests chain these helpers, then check scene objects, camera placement and whether the
 * motor is enabled after fixed host run times.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static void OpenMenu()
	{
		// 1004,20 is the centre of the 40 px tab button at 984,0 in the top-right corner. A second
		// of host time then passes before the menu is used.
		Host.Click(1004, 20);
		Host.Run(1);
	}

	/// <summary>Clicks the part of a section's title that no earlier button overlaps.</summary>
	static void Section(string name)
	{
		Rect r = Scene.Find(name).Rect;
		Host.Click(r.center.x, r.yMax - 3);
		Host.Run(0.6f);
	}

	static void Search(string text, bool open = true)
	{
		if(open) OpenMenu();
		// The Search section is opened only when no text field is drawn yet, so after it exactly
		// one must be present.
		if(!Host.Screen.Any(d => d.Kind == "TextField")) Section("Search");
		GUI.Drawn field = Host.Screen.Single(d => d.Kind == "TextField");
		Host.Click(field.Rect.center.x, field.Rect.center.y);
		// One backspace per character clears whatever the field held before the new text is typed.
		Host.Type(new string('\b', field.Text.Length));
		Host.Type(text);
		Host.Frame();
	}

	/// <summary>Opens the Find... list, then picks each sub item in turn.</summary>
	static void Find(Interactor stove, params int[] subItems)
	{
		stove.Interact("Find...");
		foreach(int item in subItems)
		{
			stove.ActiveSubItem = item;
			// Each pick sets the index on the current list and interacts again. For stove 2,
			// Find(stove, 1, 0) is Cold Blast Valve then Find Route, and Find(stove, 0, 2) is Hot
			// Blast Valve then Go To.
			stove.Interact("Find...");
		}
	}

	/// <summary>No two of the menu's buttons lie over each other.</summary>
	static void NothingOverlaps()
	{
		// Only buttons right of x = 830 are checked. Sorted by top edge, each must start at or
		// below the previous one's bottom.
		var buttons = Host.Screen.Where(d => d.Kind == "Button" && d.Rect.x > 830).OrderBy(d => d.Rect.y).ToList();
		for(int i = 1; i < buttons.Count; i++) Assert.True(buttons[i].Rect.y >= buttons[i - 1].Rect.yMax, buttons[i].Text);
	}

	[Fact]
	public void TheTabOpensTheMenuWhoseSectionsDriveViewsOptionsAndControl()
	{
		Scene.Start();
		Assert.False(Scene.Shows("Overview"));
		OpenMenu();
		Assert.True(Scene.Shows("Overview"));
		Assert.True(Scene.Shows("Show Introduction"));
		Section("Overview");
		Assert.False(Scene.Shows("Show Introduction"));
		// Thermal View switches the display mode to Temperature and marks its own button
		// ActiveButton. Touch Control selects Touchscreen2 with turning on, and Mouse Control
		// turns turning off again.
		Scene.Click("Thermal View");
		Host.Run(1);
		Assert.Equal("Temperature", Camera.main.GetComponent<DisplayModeBase>().ModeName);
		Assert.Equal("ActiveButton", Host.Screen.Single(d => d.Kind == "Button" && d.Text == "Thermal View").Style);
		Scene.Click("Normal View");
		Host.Run(1);
		Scene.Click("Hide Indicators");
		Assert.False(IndicatorVis.IsVisible());
		Scene.Click("Touch Control");
		Assert.Equal(CameraAndMovement.ControlMethod.Touchscreen2, Camera.main.GetComponent<CameraAndMovement>().Mode);
		Assert.True(Camera.main.GetComponent<CameraAndMovement>().Turning);
		Scene.Click("Mouse Control");
		Assert.False(Camera.main.GetComponent<CameraAndMovement>().Turning);
		Section("Options");
		NothingOverlaps();
		foreach(string zoom in new[] { "100", "115", "125", "150" })
			Scene.Click("UI Zoom: " + zoom + "%");
		Assert.Equal(1, Camera.main.GetComponent<IndustrialUI>().ZoomLevel);
		Scene.Click("Toggle Flight");
		Assert.True(Camera.main.GetComponent<CameraAndMovement>().FlightMode);
		Scene.Click("Quit");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void SystemsSwitchRegionsOffAndOnInAViewWithTwoRegions()
	{
		Scene.Start();
		OpenMenu();
		// Systems appears only after Flow View is chosen. Clicking Stoves removes Stove 1 and
		// Stove Area, and clicking it again brings Stove 1 back.
		Assert.False(Scene.Shows("Systems"));
		Scene.Click("Flow View");
		Host.Run(1);
		Section("Systems");
		Scene.Click("Stoves");
		Host.Frame();
		Assert.Null(Scene.Object("Stove 1"));
		Assert.Null(Scene.Object("Stove Area"));
		Scene.Click("Stoves");
		Host.Frame();
		Assert.NotNull(Scene.Object("Stove 1"));
	}

	[Fact]
	public void TheShowIntroductionButtonStartsTheTour()
	{
		Scene.Start();
		OpenMenu();
		Scene.Click("Show Introduction");
		Host.Run(0.5f);
		Assert.True(Scene.Shows("Welcome to the hot blast plant: three stoves heat the cold blast for the furnace in turn."));
	}

	[Fact]
	public void SearchFindsNamesAndDescriptions()
	{
		Scene.Start();
		// The index matches descriptions as well as names and ignores case: a phrase from the
		// stoves' descriptions finds all three, and upper-case POSITIONER finds the positioner.
		Assert.Equal(new[] { "Stove 1", "Stove 2", "Stove 3" }, SearchIndex.Search("heats the cold blast").Select(i => i.Name));
		Assert.Equal(new[] { "Positioner" }, SearchIndex.Search("POSITIONER").Select(i => i.Name));
		Search("no such thing");
		Assert.True(Scene.Shows("No Matches Found"));
	}

	[Fact]
	public void GuideToDrawsARouteThatFadesWhenTheCameraWalksIntoIt()
	{
		Scene.Start();
		// First pass: Escape with a route drawn removes the route without quitting.
		Search("stove 2 hot blast v");
		Scene.Click("Stove 2 Hot Blast Valve");
		Scene.Click("Find");
		Scene.Click("Guide To");
		Host.Run(1);
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.Null(Scene.Object("Navigation Line Renderer"));
		Assert.False(Host.QuitRequested);

		// Second pass: Guide To turns the camera and closes the menu, and a later click in the
		// scene leaves the pitch alone. Third pass: walking 8 s along the route makes the line go
		// away, after which the first Escape still does not quit and the second does.
		Camera.main.transform.rotation = Quaternion.identity;
		Search("stove 2 hot blast v");
		Scene.Click("Stove 2 Hot Blast Valve");
		Scene.Click("Find");
		Quaternion before = Camera.main.transform.rotation;
		Scene.Click("Guide To");
		Host.Run(1);
		GameObject line = Scene.Object("Navigation Line Renderer");
		Assert.NotNull(line);
		Assert.True(line.GetComponent<MeshFilter>().sharedMesh.vertexCount >= 4);
		Assert.NotEqual(before, Camera.main.transform.rotation);
		Assert.False(Scene.Shows("Overview"));
		float pitch = Camera.main.transform.eulerAngles.x;
		Host.Click(400, 600);
		Host.Frame();
		Assert.Equal(pitch, Camera.main.transform.eulerAngles.x, 1);
		Search("stove 2 hot blast v");
		Scene.Click("Stove 2 Hot Blast Valve");
		Scene.Click("Find");
		Scene.Click("Guide To");
		Host.Run(1);
		Host.Key(KeyCode.W, 8);
		Host.Run(2.5f);
		Assert.Null(Scene.Object("Navigation Line Renderer"));
		Host.Key(KeyCode.Escape);
		Assert.False(Host.QuitRequested);
		Host.Key(KeyCode.Escape);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void WalkToFliesTheCameraAlongThePathWithControlLocked()
	{
		Scene.Start();
		Search("stove 1 hot blast v");
		Scene.Click("Stove 1 Hot Blast Valve");
		Scene.Click("Find");
		Scene.Click("Walk To");
		// After 3 s the motor is off and the camera is more than 5 past z = -25. Asking again
		// mid-flight keeps a single FlyRoute, and by 20 s the motor is back on with the camera at
		// height 2, within 1 to 3 of x -20, z 15.
		Host.Run(3);
		Assert.False(Camera.main.GetComponent<CharacterMotor>().enabled);
		Assert.True(Camera.main.transform.position.z > -25 + 5);
		Search("stove 1 hot blast v");
		Scene.Click("Stove 1 Hot Blast Valve");
		Scene.Click("Find");
		Scene.Click("Walk To");
		Assert.Single(Object.FindObjectsOfType(typeof(FlyRoute)));
		Host.Run(20);
		Assert.True(Camera.main.GetComponent<CharacterMotor>().enabled);
		Vector3 p = Camera.main.transform.position;
		Assert.Equal(2, p.y, 3);
		Assert.InRange(Vector2.Distance(new Vector2(p.x, p.z), new Vector2(-20, 15)), 1, 3);
	}

	[Fact]
	public void GoToFadesAndPutsTheCameraTwoAboveTheFloorNearTheTarget()
	{
		Scene.Start();
		Search("positioner");
		Scene.Click("Positioner");
		Scene.Click("Find");
		// Go To fades to a full-width blank screen and, under it, puts the camera at height 2,
		// exactly 4 from the positioner at 30,5 and facing it within a degree. The Teleport
		// component is gone by 2.6 s.
		Scene.Click("Go To");
		Host.Run(0.5f);
		Assert.Contains(Host.Screen, d => d.Text == "Blank" && d.Rect.width == 1024);
		Host.Run(0.6f);
		Vector3 p = Camera.main.transform.position;
		Assert.Equal(2, p.y, 3);
		Assert.Equal(4, Vector2.Distance(new Vector2(p.x, p.z), new Vector2(30, 5)), 3);
		Assert.True(Vector3.Angle(Camera.main.transform.forward, new Vector3(30, 2, 5) - p) < 1);
		Host.Run(1.5f);
		Assert.Null(Scene.Object("Teleporter").GetComponent<Teleport>());
	}

	[Fact]
	public void PopupAndInteractFromTheSearchResult()
	{
		Scene.Start();
		Scene.ClickOn("Stove 2");
		Host.Key(KeyCode.Escape);
		Search("bleeder");
		Scene.Click("Cold Blast Bleeder");
		NothingOverlaps();
		// Interact lists the bleeder's actions. Popup shows its description and Position but no
		// Temperature line, and choosing another result hides the old action list.
		Scene.Click("Interact");
		Host.Frame();
		Assert.True(Scene.Shows("Open Bleeder"));
		Scene.Click("Open Bleeder");
		Host.Run(2.2f);
		Assert.Equal("Open", Scene.Value("Cold Blast Bleeder.Position"));
		Search("bleeder");
		Scene.Click("Cold Blast Bleeder");
		Scene.Click("Popup");
		Host.Run(0.5f);
		Assert.True(Scene.Shows("Vents cold blast to atmosphere"));
		Assert.True(Scene.Shows("Position = Open"));
		Assert.DoesNotContain(Host.Screen, d => d.Text.StartsWith("Temperature = "));
		Host.Key(KeyCode.Escape);
		Host.Run(1);
		Search("bleeder");
		Scene.Click("Cold Blast Bleeder");
		Scene.Click("Interact");
		Assert.True(Scene.Shows("Close Bleeder"));
		Search("control room", false);
		Scene.Click("Control Room");
		Assert.False(Scene.Shows("Close Bleeder"));
	}

	[Fact]
	public void BesideClickUITheMenuZoomsAndOpensPopups()
	{
		Scene.Start(clickUI: true);
		// Along this menu path with the click UI no exception may be logged, the popup must start
		// on screen, and Escape must close it.
		string log = Scene.Log(() => { Search("control room"); Scene.Click("Control Room"); Scene.Click("Popup"); Host.Run(1); OpenMenu(); Section("Options"); });
		Assert.DoesNotContain("Exception", log);
		Assert.True(Scene.Shows("UI Zoom: 100%"));
		Assert.InRange(Host.Screen.Single(d => d.Style == "Popup").Rect.x, 0, 1024);
		Host.Key(KeyCode.Escape);
		Assert.False(Scene.Shows("Where the stove operators work"));
	}

	[Fact]
	public void ShowConnectedHighlightsFeedsLabelsIsolationPointsAndReturns()
	{
		Scene.Start();
		// With its skin set to null, the view must still run without logging an exception.
		// Connected parts get the Connection material and the others get Other, and Return
		// restores the original instance material.
		Scene.Object("Stove 2").GetComponent<ShowConnected>().Skin = null;
		Interactor stove = new Interactor(Scene.Object("Stove 2"));
		stove.Interact("Show Connections");
		Assert.DoesNotContain("Exception", Scene.Log(() => Host.Run(1.2f)));
		Assert.True(Scene.Shows("View Connections To Stove 2"));
		Assert.Equal("Connection", Scene.Object("Cold Blast").renderer.sharedMaterial.name);
		Assert.Equal("Connection", Scene.Object("Stove 2 Hot Blast Valve").renderer.sharedMaterial.name);
		Assert.Equal("Other", Scene.Object("Stove 1").renderer.sharedMaterial.name);
		Assert.True(Scene.Shows("Hot Blast Valve"));
		Assert.True(Scene.Shows("Cold Blast Valve"));
		// While connections are shown, Stove 2 offers Hide Connections in place of Show
		// Connections.
		Assert.Equal(new[] { "Find...", "Hide Connections", "Show Isolation Points" }, new Interactor(Scene.Object("Stove 2")).Interactions);
		Scene.Click("Return");
		Host.Run(1.2f);
		Assert.False(Scene.Shows("Hot Blast Valve"));
		Assert.Equal("Steel (Instance)", Scene.Object("Cold Blast").renderer.sharedMaterial.name);

		stove.GetInteractions(Scene.Object("Stove 2"));
		stove.Interact("Show Connections");
		Host.Run(1.2f);
		// Escape leaves the view just as Return does, and does not quit.
		Host.Key(KeyCode.Escape);
		Host.Run(1.2f);
		Assert.False(Scene.Shows("Hot Blast Valve"));
		Assert.False(Host.QuitRequested);
	}

	[Fact]
	public void FindConnectedFadesIsolationPointLabelsInAndOutWithTheUILocked()
	{
		Scene.Start();
		// The isolation point labels fade in while holding the UI lock, then fade out and release
		// it within 2.5 s. A second run draws the label only once.
		Scene.Object("Stove 2").GetComponent<FindConnected>().Skin = null;
		new Interactor(Scene.Object("Stove 2")).Interact("Show Isolation Points");
		Assert.DoesNotContain("Exception", Scene.Log(() => Host.Run(0.5f)));
		Assert.True(Scene.Shows("Hot Blast Valve"));
		Assert.True(CameraAndMovement.isUIActive());
		Host.Run(2);
		Assert.False(Scene.Shows("Hot Blast Valve"));
		Assert.False(CameraAndMovement.isUIActive());
		new Interactor(Scene.Object("Stove 2")).Interact("Show Isolation Points");
		Host.Run(0.5f);
		Assert.Single(Host.Screen, d => d.Text == "Hot Blast Valve");
	}

	[Fact]
	public void FindObjectViaNavOffersIsolationPointsThenTheWaysThere()
	{
		Scene.Start();
		Interactor stove = new Interactor(Scene.Object("Stove 2"));
		stove.Interact("Find...");
		// Stove 2's first level lists its two isolation points, and index 0 then lists the four
		// ways there. Index 2, Go To, puts the camera at height 2 facing the valve at 0,3,15.
		Assert.Equal(new[] { "Hot Blast Valve", "Cold Blast Valve" }, stove.Subs.Select(s => s.Name));
		stove.ActiveSubItem = 0;
		stove.Interact("Find...");
		Assert.Equal(new[] { "Find Route", "Walk To", "Go To", "Cancel" }, stove.Subs.Select(s => s.Name));
		stove.ActiveSubItem = 2;
		stove.Interact("Find...");
		Host.Run(1.1f);
		Vector3 p = Camera.main.transform.position;
		Assert.Equal(2, p.y, 3);
		Assert.InRange(Vector2.Distance(new Vector2(p.x, p.z), new Vector2(0, 15)), 1, 5);
		Assert.True(Vector3.Angle(Camera.main.transform.forward, new Vector3(0, 3, 15) - p) < 1);
		// 1, 0 draws a route to the cold blast valve. 0, 1 walks to the hot blast valve with the
		// motor off, and 0, 2 goes there, ending with the motor on.
		Find(stove, 1, 0);
		Host.Run(0.5f);
		Assert.NotNull(Scene.Object("Navigation Line Renderer"));
		Camera.main.transform.position = new Vector3(0, 2, -20);
		Find(stove, 0, 1);
		Host.Run(0.5f);
		Assert.False(Camera.main.GetComponent<CharacterMotor>().enabled);
		Find(stove, 0, 2);
		Host.Run(1.5f);
		Assert.True(Camera.main.GetComponent<CharacterMotor>().enabled);
		Host.Key(KeyCode.Escape);
		Assert.True(Host.QuitRequested);
	}
}
