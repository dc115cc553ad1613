/*
 * Runs XML step scripts against the started plant scene and checks what each kind of step does
 * over time. It covers flow control, camera moves with a walk back, object moves, markers and
 * activation, value animation and pins, views, media, and the intro tour driven from keys and
 * buttons. Scripts advance by running the host for set times, and results are read from the
 * screen, scene objects and shared values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptTests
{
	static ScriptSystem Run(string steps, bool cameraControl = false)
	{
		// Wraps the steps in the script root, and leave keeps the camera where the steps put it
		// when the script ends.
		ScriptSystem script = ScriptSystem.RunScript("<script>" + steps + "</script>");
		script.CameraControl = cameraControl;
		script.CameraReturn = ScriptSystem.CameraOnFinish.leave;
		return script;
	}

	[Fact]
	public void FlowStepsRunInOrderSkipUnknownStepsAndCleanUpAtTheEnd()
	{
		Scene.Start();
		ScriptSystem script = Run("<comment text=\"First\"/><nosuchstep/>" +
			"<ifequal a=\"mode\" b=\"yes\"><comment text=\"Yes branch\"/></ifequal>" +
			"<ifequal a=\"mode\" b=\"no\"><comment text=\"No branch\"/></ifequal>" +
			"<delay duration=\"0.5\"/><comment text=\"Second\"/>" +
			"<SubScriptStep><comment text=\"Inside\"/><delay duration=\"0.3\"/><cancel/></SubScriptStep>" +
			"<pause time=\"0.4\"/><block/><waitforclick/><comment text=\"Third\"/><delay duration=\"1\"/><cancel/>");
		// mode is set before the first frame, so the ifequal steps see it as yes when they are
		// reached.
		script.SetValue("mode", "yes");
		string log = Scene.Log(() => Host.Run(0.2f));
		// An unknown step is logged and skipped, and play goes on.
		Assert.Contains("Type Not Found: nosuchstep", log);
		Assert.True(Scene.Shows("First"));
		Assert.True(Scene.Shows("Yes branch"));
		Assert.False(Scene.Shows("No branch"));
		Assert.False(Scene.Shows("Second"));
		Host.Run(0.4f);
		Assert.True(Scene.Shows("Second"));
		// At 0.6 s the delay is over and the sub-script starts straight after Second.
		Assert.True(Scene.Shows("Inside"));
		Host.Run(1);
		// After the sub-script's 0.3 s delay and cancel, neither comment is shown.
		Assert.False(Scene.Shows("Inside"));
		Assert.False(Scene.Shows("Second"));
		Host.Run(4);
		// block and waitforclick hold the script, so four seconds pass without reaching Third.
		Assert.True(script.Playing);
		Assert.False(Scene.Shows("Third"));
		Host.Key(KeyCode.Return);
		Host.Frame();
		Assert.True(Scene.Shows("Third"));
		// Third's 1 s delay and the final cancel end the script and clear Third.
		Host.Run(1.2f);
		Assert.False(script.Playing);
		Assert.False(Scene.Shows("Third"));

		// A comment with child steps shows only while they run: it goes once the 0.5 s delay ends,
		// and After follows.
		Run("<comment text=\"Around\"><delay duration=\"0.5\"/></comment><comment text=\"After\"/><waitforclick/>");
		Host.Run(0.2f);
		Assert.True(Scene.Shows("Around"));
		Host.Run(0.5f);
		Assert.False(Scene.Shows("Around"));
		Assert.True(Scene.Shows("After"));

		// An unknown step's children are skipped along with it.
		Run("<comment text=\"Before\"/><nosuchstep><comment text=\"Skipped\"/></nosuchstep><comment text=\"Next\"/><waitforclick/>");
		Host.Run(0.2f);
		Assert.False(Scene.Shows("Skipped"));
		Assert.True(Scene.Shows("Next"));

		ScriptSystem.RunScript("<?xml version=\"1.0\"?><script><comment text=\"Declared\"/><waitforclick/></script>").CameraControl = false;
		Host.Run(0.2f);
		Assert.True(Scene.Shows("Declared"));
	}

	[Fact]
	public void CameraStepsMoveAndTurnTheCameraAndTheScriptWalksBack()
	{
		Scene.Start();
		Transform cam = Camera.main.transform;
		Vector3 start = cam.position;
		// Camera control is on, and the walkback set next makes the camera return when the script
		// ends.
		ScriptSystem script = Run("<movecamera target=\"Stove 2\" offset=\"0,4,-20\"/><waitforclick/>", true);
		script.CameraReturn = ScriptSystem.CameraOnFinish.walkback;
		Host.Run(0.5f);
		Assert.NotEqual(start, cam.position);
		Host.Key(KeyCode.Return);
		// After Return the camera sits at Stove 2 plus the offset (0, 4, -20), which gives (0, 19,
		// 5), so Stove 2 stands at (0, 15, 25). The camera also faces it.
		Assert.Equal(new Vector3(0, 19, 5), cam.position);
		Assert.True(Vector3.Angle(cam.forward, Scene.Object("Stove 2").transform.position - cam.position) < 1);
		Host.Frame();
		Assert.False(script.Playing);
		// The walk back is handed to MoveTo, which brings the camera within 1 unit of its start in
		// x and z and then turns itself off.
		Assert.True(Camera.main.GetComponent<MoveTo>().enabled);
		Host.Run(10);
		Assert.True(Vector2.Distance(new Vector2(start.x, start.z), new Vector2(cam.position.x, cam.position.z)) < 1);
		Assert.False(Camera.main.GetComponent<MoveTo>().enabled);

		Run("<cameralookat target=\"Positioner\" timing=\"0.5\"/><delay duration=\"2\"/>");
		Host.Run(2.5f);
		Assert.True(Vector3.Angle(cam.forward, Scene.Object("Positioner").transform.position - cam.position) < 1);
		Run("<rotatecamera target=\"Stove 1\" duration=\"0.5\"/><delay duration=\"2\"/>");
		Host.Run(0.7f);
		Assert.True(Vector3.Angle(cam.forward, Scene.Object("Stove 1").transform.position - cam.position) < 1);
		// lookat turns another object, here the bleeder, toward the target over its timing: it is
		// near its old rotation after one frame and faces Stove 3 by 0.7 s.
		Run("<lookat target=\"Stove 3\" obj=\"Cold Blast Bleeder\" timing=\"0.5\"/><delay duration=\"2\"/>");
		Host.Frame();
		Transform bleeder = Scene.Object("Cold Blast Bleeder").transform;
		Assert.True(Quaternion.Angle(bleeder.rotation, Quaternion.identity) < 5);
		Host.Run(0.7f);
		Assert.True(Vector3.Angle(bleeder.forward, Scene.Object("Stove 3").transform.position - bleeder.position) < 1);

		// With a target that cannot be found, the script can still be stopped.
		ScriptSystem lost = Run("<movecamera target=\"No Such Part\"/><comment text=\"After\"/><waitforclick/>");
		Host.Run(0.1f);
		lost.Stop();
		Assert.False(lost.Playing);

		// The camera step turns off walking, and walking is back on by 30.5 s even though the 60 s
		// delay is still running.
		Run("<movecamera target=\"Stove 1\" offset=\"0,2,-10\"/><delay duration=\"60\"/>");
		Host.Run(0.5f);
		Assert.False(Camera.main.GetComponent<CharacterMotor>().enabled);
		Host.Run(30);
		Assert.True(Camera.main.GetComponent<CharacterMotor>().enabled);
	}

	[Fact]
	public void ObjectStepsMoveMarkActivateAndAnimateObjects()
	{
		Scene.Start();
		Run("<moveobject target=\"Cold Blast Bleeder\" to=\"Positioner\" timing=\"0.5\"/><delay duration=\"2\"/>");
		Host.Run(0.7f);
		Assert.Equal(new Vector3(31, 3, 6), Scene.Object("Cold Blast Bleeder").transform.position);

		ScriptSystem marks = Run("<pointat target=\"Stove 2 Hot Blast Valve\" with=\"Markers/Arrow\"/>" +
			"<risingindicator target=\"Stove 3 Hot Blast Valve\" with=\"Markers/Arrow\" duration=\"1\"/>" +
			"<pointer target=\"Positioner\" obj=\"Markers/Arrow\" offset=\"0,3,0\"/>" +
			"<alphapulse target=\"Stove 1 Hot Blast Valve\" speed=\"1\"/><waitforclick/>");
		Host.Run(0.5f);
		// Three arrows exist: one parented to the valve, one placed by pointer and one rising on
		// its own. After the rising one's 1 s duration two remain, and once the script ends only
		// one is left.
		GameObject[] arrows = Host.Objects.Where(g => g.name.StartsWith("Arrow")).ToArray();
		Assert.Equal(3, arrows.Length);
		Assert.Contains(arrows, a => a.transform.parent == Scene.Object("Stove 2 Hot Blast Valve").transform && a.transform.position == new Vector3(0, 4, 15));
		Assert.Contains(arrows, a => a.transform.position == new Vector3(30, 5, 5));
		GameObject rising = arrows.Single(a => a.name == "Arrow(Clone)" && a.transform.parent == null);
		Assert.True(rising.transform.position.y > 3);
		// At 0.5 s the pulsed valve's alpha is 0.5, and it is 0 once the script has ended.
		Assert.Equal(0.5f, Scene.Object("Stove 1 Hot Blast Valve").renderer.material.color.a, 1);
		Host.Run(1);
		Assert.Equal(2, Host.Objects.Count(g => g.name.StartsWith("Arrow")));
		Host.Key(KeyCode.Return);
		Host.Frame();
		Assert.False(marks.Playing);
		Assert.Equal(1, Host.Objects.Count(g => g.name.StartsWith("Arrow")));
		Assert.Equal(0, Scene.Object("Stove 1 Hot Blast Valve").renderer.material.color.a);
		// A rising indicator on Stove Area must run without logging an exception.
		Assert.DoesNotContain("Exception", Scene.Log(() => { Run("<risingindicator target=\"Stove Area\" with=\"Markers/Arrow\" duration=\"1\"/><waitforclick/>"); Host.Run(0.5f); }));

		Run("<deactivate target=\"Maintenance Platform\"/><disable target=\"Cold Blast Bleeder\"/>" +
			"<behaviour target=\"Positioner\" script=\"Documentation\" enable=\"no\"/>");
		Host.Frame();
		// Both steps leave the object out of GameObject.Find, which finds only active objects.
		Assert.Null(Scene.Object("Maintenance Platform"));
		Assert.Null(Scene.Object("Cold Blast Bleeder"));
		Assert.False(Scene.Object("Positioner").GetComponent<Documentation>().enabled);
		// Activating the child and enabling its parent make the arrow findable again.
		Run("<activate target=\"Markers/Arrow\"/><enable target=\"Markers\"/>");
		Host.Frame();
		Assert.NotNull(Scene.Object("Arrow"));

		ScriptSystem burner = Run("<pulseemitter target=\"Stove 1 Burner\"/><emit target=\"Stove 1 Burner\"/><playanimation target=\"Stove 1 Hot Blast Valve\" animationname=\"Valve Stroke\"/><block/>");
		Host.Run(0.5f);
		Assert.True(Scene.Object("Stove 1 Burner").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(Scene.Object("Stove 1 Hot Blast Valve").animation.IsPlaying("Valve Stroke"));
		// The script is still playing at 0.5 s and has ended by 1.2 s.
		Assert.True(burner.Playing);
		Host.Run(0.7f);
		Assert.False(burner.Playing);
	}

	[Fact]
	public void ValueAndViewStepsSetAnimatePinAndSwitchViews()
	{
		Scene.Start();
		GameObject rules = Scene.Object("Plant Rules");
		rules.SetActive(false);
		ScriptSystem script = Run("<setproperty target=\"Positioner.Calibrated\" value=\"Yes\"/>" +
			"<animateproperty target=\"Stove 1.Temperature\" value=\"1000\" duration=\"1\"/>" +
			"<animatepropertysmooth target=\"Stove 2.Temperature\" value=\"1000\" duration=\"1\"/>" +
			"<setvalue target=\"Cold Blast Bleeder\" property=\"layer\" value=\"2\"/><setvalue target=\"Cold Blast Bleeder\" property=\"renderer.enabled\" value=\"no\"/>" +
			"<setvalue target=\"Cold Blast Bleeder\" property=\"light.enabled\" value=\"no\"/>" +
			"<pinproperty target=\"Stove 3.Temperature\"/><pinproperty target=\"Cold Blast.Flow Rate\"/><unpinproperty target=\"Cold Blast.Flow Rate\"/>" +
			"<indicators on=\"no\"/><visionmode name=\"Temperature\"/><disablevision target=\"Stove 2\"/><refreshvision/><block/>");
		Assert.DoesNotContain("Exception", Scene.Log(() => Host.Run(0.5f)));
		Assert.Equal("Yes", Scene.Value("Positioner.Calibrated"));
		// At 0.5 s the linear animation is partway to 1000, between 1200 and 1300, while the
		// smooth one has moved less and stays above 1250. Both reach 1000 by 1.1 s.
		Assert.InRange(Scene.Number("Stove 1.Temperature"), 1200, 1300);
		Assert.True(Scene.Number("Stove 2.Temperature") > 1250);
		Assert.Equal(2, Scene.Object("Cold Blast Bleeder").layer);
		Assert.False(Scene.Object("Cold Blast Bleeder").renderer.enabled);
		// Pinning adds a named overlay label, and unpinning removes it again.
		Assert.Contains(Host.Screen, d => d.Text.StartsWith("Stove 3 Temperature - "));
		Assert.DoesNotContain(Host.Screen, d => d.Text.StartsWith("Cold Blast Flow Rate - "));
		Assert.Equal("Temperature", Camera.main.GetComponent<DisplayModeBase>().ModeName);
		Assert.False(Scene.Object("Stove 2").GetComponent<SharedVariable>().Visible);
		Assert.False(Camera.main.GetComponent<IndicatorVis>().Visible);
		Host.Run(0.6f);
		Assert.Equal("1000", Scene.Value("Stove 1.Temperature"));
		Assert.Equal("1000", Scene.Value("Stove 2.Temperature"));
		Host.Run(1);
		Assert.False(script.Playing);
		// When the script ends, the layer and renderer set by setvalue go back to what they were.
		Assert.Equal(PlantScene.PlantLayer, Scene.Object("Cold Blast Bleeder").layer);
		Assert.True(Scene.Object("Cold Blast Bleeder").renderer.enabled);

		rules.SetActive(true);
		Run("<enablevision target=\"Stove 2\"/><rulesystem on=\"no\"/>");
		Host.Frame();
		Assert.True(Scene.Object("Stove 2").GetComponent<SharedVariable>().Visible);
		// rulesystem off deactivates Plant Rules, and on brings it back.
		Assert.Null(Scene.Object("Plant Rules"));
		Run("<rulesystem on=\"yes\"/>");
		Host.Frame();
		Assert.NotNull(Scene.Object("Plant Rules"));
	}

	[Fact]
	public void MediaStepsPlayAudioUntilTheClipEndsAndHandVideoToThePlayer()
	{
		Scene.Start();
		ScriptSystem script = ScriptSystem.RunScript("plantwalkthrough", "Introductions", null, null);
		script.CameraControl = false;
		Host.Run(0.5f);
		AudioSource audio = Camera.main.GetComponent<AudioSource>();
		Assert.Equal("welcome", audio.clip.name);
		Assert.True(audio.isPlaying);
		Host.Run(0.6f);
		Assert.False(audio.isPlaying);
		string log = Scene.Log(() => { Run("<playvideo filename=\"stove-changeover\"/>"); Host.Frame(); });
		// The video step logs the file name with .mp4 added.
		Assert.Contains("PlayFullScreenMovie: stove-changeover.mp4", log);
	}

	[Fact]
	public void TheIntroTourPlaysWithControlLockedAndRulesOffUntilEscape()
	{
		Scene.Start();
		Scene.Click("Valve View (F7)");
		Host.Frame();
		// After the Valve View button, Hot Blast Main is no longer drawn.
		Assert.False(Scene.Shows("Hot Blast Main"));
		Vector3 start = Camera.main.transform.position;
		Host.Key(KeyCode.I);
		Host.Run(3);
		Assert.True(Scene.Shows("Welcome to the hot blast plant: three stoves heat the cold blast for the furnace in turn."));
		Assert.Null(Scene.Object("Plant Rules"));
		Assert.False(Camera.main.GetComponent<CharacterMotor>().enabled);
		// Space moves on to the next stop, which moves the camera and pins Stove 1's temperature.
		Host.Key(KeyCode.Space);
		Host.Run(2);
		Assert.NotEqual(start, Camera.main.transform.position);
		Assert.True(Scene.Shows("Stove 1 is on blast: its hot blast valve is open and it cools as its brickwork heats the blast."));
		Assert.Contains(Host.Screen, d => d.Text.StartsWith("Stove 1 Temperature - "));
		// Escape ends the tour and puts back the rules, walking and camera control, without asking
		// to quit.
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.NotNull(Scene.Object("Plant Rules"));
		Assert.True(Camera.main.GetComponent<CharacterMotor>().enabled);
		Assert.True(CameraAndMovement.Active);
		Assert.False(Scene.Shows("Stove 1 is on blast: its hot blast valve is open and it cools as its brickwork heats the blast."));
		Assert.False(Host.QuitRequested);

		// The same tour starts from its button, and the Thermal View and Fly buttons switch the
		// view mode and flight.
		Scene.Click("Introduction (I)");
		Host.Run(0.5f);
		Assert.Null(Scene.Object("Plant Rules"));
		Host.Key(KeyCode.Escape);
		Scene.Click("Thermal View (F5)");
		Assert.Equal("Temperature", Camera.main.GetComponent<DisplayModeBase>().ModeName);
		Scene.Click("Fly (LeftControl)");
		Assert.True(Camera.main.GetComponent<CameraAndMovement>().FlightMode);
	}
}
