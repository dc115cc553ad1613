/*
 * Checks the interaction flow from click to changed variable. Clicking or looking at a scene
 * object opens its popup, its buttons or an Interactor start interactions, and the variables they
 * change are read back through Scene.Value after the host has run for set times. An Interactor is
 * built from a scene object and lists the interactions offered at that moment; GetInteractions
 * refreshes that list after one has run. Variable keys are an object name and a variable name
 * joined by a dot. Several tests switch Plant Rules off before setting valve states by hand.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InteractionTests
{
	[Fact]
	public void ClickingAValveOpensItsPopupAndTurnOnFlipsItWhenTheClipEnds()
	{
		Scene.Start();
		// Clicking the floor must open nothing and log no exception. The same check is repeated at
		// the end with the UI's collider layer widened to the default raycast layers.
		string log = Scene.Log(() => { Scene.ClickOn("Floor"); Host.Frame(); });
		Assert.DoesNotContain("Exception", log);
		Assert.False(Scene.Shows("Cancel / Close"));
		Scene.ClickOn("Stove 2 Hot Blast Valve");
		Host.Frame();
		// The ternary makes this pass only when the valve's entry is drawn in the PopupTag style.
		Assert.Equal("Popup", Scene.Find("Stove 2 Hot Blast Valve").Style == "PopupTag" ? "Popup" : "");
		Assert.True(Scene.Shows("Lets the hot blast of stove 2 into the hot blast main"));
		Assert.True(Scene.Shows("Valve State = Closed"));
		Assert.True(Scene.Shows("Cancel / Close"));
		// Turn On hides its button at once, but the state still reads 0 at 0.5 s and reads 1 by
		// 1.1 s, once the clip has ended. A flow through the stove 2 outlet follows.
		Scene.Click("Turn On");
		Host.Frame();
		Assert.False(Scene.Shows("Turn On"));
		Host.Run(0.5f);
		Assert.Equal("0", Scene.Value("Stove 2 Hot Blast Valve.Valve State"));
		Host.Run(0.6f);
		Assert.Equal("1", Scene.Value("Stove 2 Hot Blast Valve.Valve State"));
		Host.Run(0.5f);
		Assert.True(Scene.Number("Stove 2 Hot Blast Outlet.Flow Rate") > 0);
		// The valve now offers Turn Off. Opening a second popup and pressing Escape closes it, and
		// only a second Escape with nothing open requests quit.
		Scene.ClickOn("Stove 2 Hot Blast Valve");
		Host.Frame();
		Assert.True(Scene.Shows("Turn Off"));
		Scene.ClickOn("Stove 2 Hot Blast Outlet");
		Host.Frame();
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.False(Scene.Shows("Cancel / Close"));
		Assert.False(Host.QuitRequested);
		Host.Key(KeyCode.Escape);
		Assert.True(Host.QuitRequested);
		Camera.main.GetComponent<IndustrialUI>().ColliderLayer = Physics.DefaultRaycastLayers;
		Assert.DoesNotContain("Exception", Scene.Log(() => { Scene.ClickOn("Floor"); Host.Frame(); }));
	}

	[Fact]
	public void DocumentationListsItsDocumentsAndOpensTheChosenOne()
	{
		Scene.Start();
		Camera.main.transform.LookAt(Scene.Object("Positioner").transform);
		Scene.ClickOn("Positioner");
		Host.Frame();
		Scene.Click("Documents");
		Host.Frame();
		Assert.True(Scene.Shows("Positioner Manual"));
		// Every popup's right edge must stay within the 1024 px screen.
		Assert.All(Host.Screen.Where(d => d.Style == "Popup"), d => Assert.InRange(d.Rect.xMax, 0, 1024));
		// The chosen document is opened as a file URL, which shows in the log, and the list closes
		// on the next frame.
		string log = Scene.Log(() => Scene.Click("Calibration Sheet"));
		Assert.Contains("OpenURL: file:///plant/docs/positioner-calibration.pdf", log);
		Host.Frame();
		Assert.False(Scene.Shows("Positioner Manual"));
	}

	[Fact]
	public void ScreenFadeSetsItsValueUnderFullBlack()
	{
		Scene.Start();
		// With stove 1's hot blast valve at 0, Purge Main is offered instead of Main Documents. At
		// 0.5 s a full-width black fade is up and the temperature is not yet 20; it is set to 20
		// by 1.1 s, under full black, and the overlay is gone by 2.2 s.
		Scene.Object("Plant Rules").SetActive(false);
		InteractionSystem.SetValue("Stove 1 Hot Blast Valve.Valve State", "0");
		Scene.ClickOn("Hot Blast Main");
		Host.Frame();
		Assert.False(Scene.Shows("Main Documents"));
		Scene.Click("Purge Main");
		Host.Run(0.5f);
		Assert.Contains(Host.Screen, d => d.Text == "Black" && d.Rect.width == 1024);
		Assert.NotEqual("20", Scene.Value("Hot Blast Main.Temperature"));
		Host.Run(0.6f);
		Assert.Equal("20", Scene.Value("Hot Blast Main.Temperature"));
		Host.Run(1.1f);
		Assert.DoesNotContain(Host.Screen, d => d.Text == "Black");
	}

	[Fact]
	public void AppearAnimateAndSetAndScriptAndSetRunThroughTheInteractor()
	{
		Scene.Start();
		// The guard rail object exists as soon as Raise runs, and no interaction is offered while
		// it plays. After 1.1 s the state is 1 and the rail's world scale is 0.2, 1.5, 8; Stow
		// removes it and sets 0.
		Interactor platform = new Interactor(Scene.Object("Maintenance Platform"));
		Assert.Equal(new[] { "Raise Guard Rail" }, platform.Interactions);
		platform.Interact("Raise Guard Rail");
		Assert.NotNull(Scene.Object("Guard Rail"));
		platform.GetInteractions(Scene.Object("Maintenance Platform"));
		Assert.Empty(platform.Interactions);
		Host.Run(1.1f);
		Assert.Equal("1", Scene.Value("Maintenance Platform.Guard Rail"));
		Assert.Equal(new Vector3(0.2f, 1.5f, 8), Scene.Object("Guard Rail").transform.lossyScale);
		platform.GetInteractions(Scene.Object("Maintenance Platform"));
		platform.Interact("Stow Guard Rail");
		Host.Run(1.1f);
		Assert.Equal("0", Scene.Value("Maintenance Platform.Guard Rail"));
		Assert.Null(Scene.Object("Guard Rail"));
		// An empty state offers Raise Guard Rail again.
		InteractionSystem.SetValue("Maintenance Platform.Guard Rail", "");
		platform.GetInteractions(Scene.Object("Maintenance Platform"));
		platform.Interact("Raise Guard Rail");
		Host.Run(1.1f);
		Assert.Equal("1", Scene.Value("Maintenance Platform.Guard Rail"));
		Assert.NotNull(Scene.Object("Guard Rail"));

		// Turn Off through an Interactor sets this valve to 0 with no host time in between.
		new Interactor(Scene.Object("Stove 2 Cold Blast Valve")).Interact("Turn Off");
		Assert.Equal("0", Scene.Value("Stove 2 Cold Blast Valve.Valve State"));

		// The bleeder animates for about two seconds, offering nothing meanwhile and then Close
		// Bleeder. Closing and reopening ends at Open again.
		Interactor bleeder = new Interactor(Scene.Object("Cold Blast Bleeder"));
		Assert.Equal(new[] { "Open Bleeder" }, bleeder.Interactions);
		bleeder.Interact("Open Bleeder");
		Host.Frame();
		bleeder.GetInteractions(Scene.Object("Cold Blast Bleeder"));
		Assert.Empty(bleeder.Interactions);
		Host.Run(2.1f);
		Assert.Equal("Open", Scene.Value("Cold Blast Bleeder.Position"));
		bleeder.GetInteractions(Scene.Object("Cold Blast Bleeder"));
		Assert.Equal(new[] { "Close Bleeder" }, bleeder.Interactions);
		bleeder.Interact("Close Bleeder");
		Host.Run(2.1f);
		bleeder.GetInteractions(Scene.Object("Cold Blast Bleeder"));
		bleeder.Interact("Open Bleeder");
		Host.Run(2.1f);
		Assert.Equal("Open", Scene.Value("Cold Blast Bleeder.Position"));

		Interactor positioner = new Interactor(Scene.Object("Positioner"));
		// The calibration script shows its message at 0.5 s and sets Calibrated to Yes by 1.5 s.
		// Setting it back to No lets the script run again.
		positioner.Interact("Calibrate Positioner");
		Host.Run(0.5f);
		Assert.True(Scene.Shows("Calibrating the positioner"));
		Assert.Equal("No", Scene.Value("Positioner.Calibrated"));
		Host.Run(1);
		Assert.Equal("Yes", Scene.Value("Positioner.Calibrated"));
		Assert.True(Scene.Shows("Positioner calibrated"));
		Host.Run(1);
		InteractionSystem.SetValue("Positioner.Calibrated", "No");
		positioner.GetInteractions(Scene.Object("Positioner"));
		positioner.Interact("Calibrate Positioner");
		Host.Run(1.5f);
		Assert.Equal("Yes", Scene.Value("Positioner.Calibrated"));
	}

	[Fact]
	public void InteractorOffersRemainingOnlyAloneAndFollowsTheConditions()
	{
		Scene.Start();
		Scene.Object("Plant Rules").SetActive(false);
		GameObject main = Scene.Object("Hot Blast Main");
		// The main offers a single interaction: Main Documents, or Purge Main once stove 1's hot
		// blast valve is 0.
		Assert.Equal(new[] { "Main Documents" }, new Interactor(main).Interactions);
		InteractionSystem.SetValue("Stove 1 Hot Blast Valve.Valve State", "0");
		Assert.Equal(new[] { "Purge Main" }, new Interactor(main).Interactions);

		GameObject positioner = Scene.Object("Positioner");
		// Stove 2's valve at 1 drops Reset Positioner, and stoves 2 and 3 both at 1 also drop
		// Calibrate. With stove 2 back at 0 and stove 1 at 1, Calibrate returns.
		Assert.Equal(new[] { "Calibrate Positioner", "Documents", "Reset Positioner" }, new Interactor(positioner).Interactions);
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", "1");
		Assert.Equal(new[] { "Calibrate Positioner", "Documents" }, new Interactor(positioner).Interactions);
		InteractionSystem.SetValue("Stove 3 Hot Blast Valve.Valve State", "1");
		Assert.Equal(new[] { "Documents" }, new Interactor(positioner).Interactions);
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", "0");
		InteractionSystem.SetValue("Stove 1 Hot Blast Valve.Valve State", "1");
		Assert.Equal(new[] { "Calibrate Positioner", "Documents" }, new Interactor(positioner).Interactions);
	}

	[Fact]
	public void PinnedReadoutsViewModeAndInteractFromOtherParts()
	{
		Scene.Start();
		// Pinning the same variable twice gives one readout, so the two distinct pins draw two
		// boxes. Unpin removes one, and U hides the rest.
		IndustrialUI.Pin("Stove 1.Temperature");
		IndustrialUI.Pin("Stove 1.Temperature");
		IndustrialUI.Pin("Cold Blast.Flow Rate");
		Host.Frame();
		Assert.Equal(2, Host.Screen.Count(d => d.Kind == "Box" && d.Text.StartsWith("Stove 1 Temperature - ") || d.Text.StartsWith("Cold Blast Flow Rate - ")));
		IndustrialUI.Unpin("Cold Blast.Flow Rate");
		Host.Frame();
		Assert.DoesNotContain(Host.Screen, d => d.Text.StartsWith("Cold Blast Flow Rate - "));
		Host.Key(KeyCode.U);
		Host.Frame();
		Assert.DoesNotContain(Host.Screen, d => d.Text.StartsWith("Stove 1 Temperature - "));

		// IndustrialUI.Interact opens an object's popup without a click, and Escape closes it.
		IndustrialUI.Interact(Scene.Object("Positioner"));
		Host.Frame();
		Assert.True(Scene.Shows("Documents"));
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.False(Scene.Shows("Documents"));

		IndustrialUI ui = Camera.main.GetComponent<IndustrialUI>();
		// In view mode, looking at the valve draws the crosshair and E opens its popup. At zoom
		// 1.25 a 30 px button is 37.5 px high, while the tab button stays 40 px square at 984,0.
		ui.Mode = IndustrialUI.UsageMode.view;
		Camera.main.transform.position = new Vector3(0, 2, -10);
		Camera.main.transform.LookAt(Scene.Object("Stove 2 Hot Blast Valve").transform);
		Host.Frame();
		Assert.Contains(Host.Screen, d => d.Text == "ActiveCrosshair");
		Host.Key(KeyCode.E);
		Host.Frame();
		Assert.True(Scene.Shows("Turn On"));
		ui.ZoomLevel = 1.25f;
		Host.Frame();
		Assert.Equal(1.25f * 30, Scene.Find("Turn On").Rect.height, 1);
		Assert.Contains(Host.Screen, d => d.Style == "TabButtonOpen" && d.Rect == new Rect(984, 0, 40, 40));
	}

	[Fact]
	public void ClicksOnThePopupAndTheButtonsDoNotReachTheScene()
	{
		Scene.Start();
		Scene.ClickOn("Stove 2 Hot Blast Valve");
		Host.Frame();
		Rect popup = Host.Screen.First(d => d.Style == "Popup").Rect;
		// A click 3 px inside the popup's top-right corner lands on the popup, so it must neither
		// close it nor reach the scene behind.
		Host.Click(popup.x + popup.width - 3, popup.y + 3);
		Host.Frame();
		Assert.True(Scene.Shows("Stove 2 Hot Blast Valve"));

		Scene.Start(new PlantScene.Settings { Touchscreen1 = true });
		// In Touchscreen1, Valve View hides the main, and the click at 113,304 must pick the
		// bleeder in that view.
		Scene.Click("Valve View (F7)");
		Host.Frame();
		Assert.False(Scene.Shows("Hot Blast Main"));
		Host.Click(113, 304);
		Host.Frame();
		Assert.True(Scene.Shows("Cold Blast Bleeder"));
	}

	[Fact]
	public void ClickUIRunsOneInteractionAtOnceAndOpensAPanelForSeveral()
	{
		Scene.Start(clickUI: true);
		// With the click UI, an object with one interaction shows it by name and E runs it; the
		// valve is off within 1.1 s.
		Camera.main.transform.position = new Vector3(-20, 2, -10);
		Camera.main.transform.LookAt(Scene.Object("Stove 1 Hot Blast Valve").transform);
		Host.Frame();
		Assert.True(Scene.Shows("Turn Off"));
		Host.Key(KeyCode.E);
		Host.Run(1.1f);
		Assert.Equal("0", Scene.Value("Stove 1 Hot Blast Valve.Valve State"));

		Camera.main.transform.position = new Vector3(30, 2, -5);
		Camera.main.transform.LookAt(Scene.Object("Positioner").transform);
		Host.Frame();
		// An object with several interactions shows one Use entry. E opens a panel listing them
		// with Cancel, and movement stays locked until Cancel closes the panel.
		Assert.True(Scene.Shows("Use Positioner"));
		Host.Key(KeyCode.E);
		Host.Frame();
		Assert.True(Scene.Shows("Cancel"));
		Assert.True(Scene.Shows("Documents"));
		Assert.True(Scene.Shows("Reset Positioner"));
		Vector3 before = Camera.main.transform.position;
		Host.Key(KeyCode.W, 0.5f);
		Assert.Equal(before, Camera.main.transform.position);
		Scene.Click("Cancel");
		Host.Frame();
		Assert.False(Scene.Shows("Cancel"));
		Host.Key(KeyCode.W, 0.5f);
		Assert.NotEqual(before, Camera.main.transform.position);

		Camera.main.transform.position = new Vector3(-20, 2, 0);
		Camera.main.transform.rotation = Quaternion.identity;
		// WorldToScreenPoint counts y from the bottom while the touch counts it from the top,
		// hence 768 - p.y. Tapping the valve turns it back on.
		Vector3 p = Camera.main.WorldToScreenPoint(Scene.Object("Stove 1 Hot Blast Valve").transform.position);
		Host.Touch(5, TouchPhase.Began, p.x, 768 - p.y);
		Host.Touch(5, TouchPhase.Ended, p.x, 768 - p.y);
		Host.Run(1.1f);
		Assert.Equal("1", Scene.Value("Stove 1 Hot Blast Valve.Valve State"));
	}
}
