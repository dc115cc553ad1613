/*
 * Covers components that respond to shared values and input: clips driven by a valve state or by a
 * value's place in its range, fan startup, running and shutdown sounds, and gauge text and bar. It
 * also covers the facing and texture-scroll helpers, a light zone, the overlay, the banner and the
 * screenshot keys. Most tests switch off Plant Rules so that only the values set here change.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResponseTests
{
	[Fact]
	public void AnimateResponsePlaysTheClipForwardOnTheValueAndBackOffIt()
	{
		Scene.Start();
		Scene.Object("Plant Rules").SetActive(false);
		Animation stem = Scene.Object("Stove 2 Valve Stem").animation;
		// Opening the valve plays the stem clip forward: it is halfway after 0.5 s and stopped at
		// its end by 1.1 s.
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", "1");
		Host.Run(0.5f);
		Assert.Equal(0.5f, stem["Stem Travel"].normalizedTime, 1);
		Assert.True(stem["Stem Travel"].speed > 0);
		Host.Run(0.6f);
		Assert.False(stem.isPlaying);
		// After closing, 0.2 s later the clip stands at 0.6 and runs with negative speed.
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", "0");
		Host.Run(0.2f);
		Assert.Equal(0.6f, stem["Stem Travel"].normalizedTime, 1);
		Assert.True(stem["Stem Travel"].speed < 0);
	}

	[Fact]
	public void AnalogAnimateResponseHoldsTheClipAtTheValuesPlace()
	{
		Scene.Start();
		Scene.Object("Plant Rules").SetActive(false);
		// A value of 25 holds the arm clip at 0.25 of its length with speed 0, so it does not keep
		// playing.
		InteractionSystem.SetValue("Positioner.Cold Air Mix", "25");
		Host.Run(0.5f);
		AnimationState arm = Scene.Object("Positioner Arm").animation["Arm Swing"];
		Assert.Equal(0.25f, arm.normalizedTime, 3);
		Assert.Equal(0, arm.speed);
	}

	[Fact]
	public void AudioActiveWhenPlaysStartupRunningAndShutdownSounds()
	{
		Scene.Start();
		Scene.Object("Plant Rules").SetActive(false);
		AudioSource fan = Scene.Object("Stove 2 Burner Fan").GetComponent<AudioSource>();
		Assert.Equal("fan-run", fan.clip.name);
		Assert.True(fan.loop);
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", "1");
		// State 1 swaps in the stop sound at once, during SetValue.
		Assert.Equal("fan-stop", fan.clip.name);
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", "0");
		// State 0 starts the start sound, and by 1.1 s the looping run sound has replaced it.
		Host.Frame();
		Assert.Equal("fan-start", fan.clip.name);
		Assert.True(fan.isPlaying);
		Host.Run(1.1f);
		Assert.Equal("fan-run", fan.clip.name);
		Assert.True(fan.loop);
		Host.Run(1);
		Assert.True(fan.isPlaying);
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", "1");
		Host.Frame();
		Assert.Equal("fan-stop", fan.clip.name);
		// 1.6 s after the stop sound begins, the audio source is disabled.
		Host.Run(1.6f);
		Assert.False(fan.enabled);

		GameObject fan3 = Scene.Object("Stove 3 Burner Fan");
		InteractionSystem.SetValue("Stove 3 Hot Blast Valve.Valve State", "1");
		Host.Frame();
		Assert.True(fan3.animation.IsPlaying("Fan Run Down"));
		Host.Run(2.1f);
		Assert.False(fan3.audio.isPlaying);
		InteractionSystem.SetValue("Stove 3 Hot Blast Valve.Valve State", "0");
		Host.Frame();
		Assert.True(fan3.animation.IsPlaying("Fan Spin Up"));
		Host.Run(2.1f);
		Assert.True(fan3.audio.isPlaying && fan3.audio.loop);
	}

	[Fact]
	public void VariableIndicatorShowsTitleValueAndBar()
	{
		Scene.Start();
		Scene.Object("Plant Rules").SetActive(false);
		InteractionSystem.SetValue("Stove 1.Temperature", "1400");
		Assert.Equal("Temperature", Scene.Object("Gauge Title").GetComponent<TextMesh>().text);
		Assert.Equal("1400 Deg C", Scene.Object("Gauge Value").GetComponent<TextMesh>().text);
		// 1400 fills half the bar, whose full height is 2. 3000 is held at that full height.
		Assert.Equal(2 * 0.5f, Scene.Object("Gauge Bar").transform.localScale.y, 3);
		InteractionSystem.SetValue("Stove 1.Temperature", "3000");
		Assert.Equal(2, Scene.Object("Gauge Bar").transform.localScale.y, 3);
	}

	[Fact]
	public void SceneHelpersFaceFlipSlideAndSwapForThePlatform()
	{
		Scene.Start();
		Transform board = Scene.Object("Stove 1 Gauge Board").transform;
		Quaternion facing = board.rotation;
		Camera.main.transform.position = new Vector3(-20, 40, -10);
		Host.Frame();
		Assert.NotEqual(facing, board.rotation);
		Assert.Equal(180, Scene.Object("Stove 1 Shadow").transform.eulerAngles.z, 1);
		Host.Run(0.5f);
		// After 0.5 s, one arrow's texture has scrolled about -0.5 in x and the other about -0.25
		// in y.
		Assert.InRange(Scene.Object("Hot Blast Flow Arrow").renderer.sharedMaterial.GetTextureOffset("_MainTex").x, -0.6f, -0.4f);
		Assert.InRange(Scene.Object("Cold Blast Flow Arrow").renderer.sharedMaterial.GetTextureOffset("_MainTex").y, -0.3f, -0.2f);
		Assert.Equal("Glass Mobile", Scene.Object("Control Room").renderer.sharedMaterial.name);
		// On the starting platform, the touch hints stop facing the camera and neither help object
		// is built. The Android start below builds the touch pad help and sets the Touchscreen2
		// mode.
		Assert.False(Scene.Object("Touch Hints").GetComponent<FaceCamera>().enabled);
		Assert.Null(Scene.Object("Keyboard Help"));
		Assert.Null(Scene.Object("Touch Pad Help"));
		// The platform is a shared static, so the finally below puts back the Linux player to keep
		// later tests unaffected.
		Application.platform = RuntimePlatform.Android;
		try
		{
			Scene.Start();
			Assert.NotNull(Scene.Object("Touch Pad Help"));
			Assert.Equal(CameraAndMovement.ControlMethod.Touchscreen2, Camera.main.GetComponent<CameraAndMovement>().Mode);
		}
		finally { Application.platform = RuntimePlatform.LinuxPlayer; }
	}

	[Fact]
	public void WalkingIntoTheTorchZoneLightsTheLampAndTheOverlayNamesTheAlarms()
	{
		Scene.Start();
		Light lamp = Scene.Object("Inspection Lamp").light;
		Camera.main.transform.position = new Vector3(-20, 2, 2);
		Host.Frame();
		Assert.False(lamp.enabled);
		// Holding W for 1 s walks into the lamp's zone, and walking 1.5 s more leaves it, turning
		// the lamp off.
		Host.Key(KeyCode.W, 1);
		Assert.True(lamp.enabled);
		Host.Key(KeyCode.W, 1.5f);
		Assert.False(lamp.enabled);
		Camera.main.transform.position = new Vector3(0, 2, -25);
		Host.Frame();
		Assert.Equal(3, Host.Screen.Count(d => d.Text == "OK"));
	}

	[Fact]
	public void TheBannerFadesInHoldsAndFadesOut()
	{
		Scene.Start();
		Assert.True(Scene.Shows("Core"));
		// The banner is still shown at 5.5 s and gone by 7 s.
		Host.Run(5.5f);
		Assert.True(Scene.Shows("Core"));
		Host.Run(1.5f);
		Assert.False(Scene.Shows("Core"));
	}

	static (int, int) PngSize(string file)
	{
		byte[] b = File.ReadAllBytes(file);
		// A PNG file stores width and then height as big-endian 32-bit integers in bytes 16 to 23,
		// after the 8-byte signature and the header chunk's length and type.
		return ((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
	}

	[Fact]
	public void F1WritesAScreenshotAndF10ThenAClickWritesTheLenticularShots()
	{
		Scene.Start();
		LenticularSnapshot snap = Camera.main.GetComponent<LenticularSnapshot>();
		// Uses a fresh temp folder with a trailing slash, because file names are appended to it by
		// plain concatenation. The finally deletes the folder with everything written to it.
		snap.Folder = Path.Combine(Path.GetTempPath(), "plant-snapshot-test-" + System.Guid.NewGuid().ToString("N")) + "/";
		try
		{
			Host.Key(KeyCode.F1);
			// F1 writes one shot at six times 1024 × 768.
			Assert.Equal((1024 * 6, 768 * 6), PngSize(snap.Folder + "snapshot0.png"));
			Vector3 start = Camera.main.transform.position;
			Host.Key(KeyCode.F10);
			GameObject sphere = Scene.Object("Camera Transform Center Point");
			Assert.Equal(new Vector3(0, 2, -20), sphere.transform.position);
			// Ten scroll steps move the center point 1 unit along z.
			Host.Scroll(10);
			Assert.Equal(new Vector3(0, 2, -19), sphere.transform.position);
			Host.Click(512, 384);
			Host.Run(0.2f);
			// The click writes four numbered shots at 2048 × 1536, then puts the camera back and
			// removes the center point.
			string[] shots = Directory.GetFiles(snap.Folder, "Plant-*.png").OrderBy(f => f).ToArray();
			Assert.Equal(new[] { "Plant-01.png", "Plant-02.png", "Plant-03.png", "Plant-04.png" }, shots.Select(Path.GetFileName));
			Assert.Equal((2048, 1536), PngSize(shots[0]));
			Assert.Equal(start, Camera.main.transform.position);
			Assert.Null(Scene.Object("Camera Transform Center Point"));
		}
		finally { Directory.Delete(snap.Folder, true); }
	}
}
