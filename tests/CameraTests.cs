/*
 * Drives the main camera's controller through the simulated host by feeding it mouse moves, drags,
 * keys and touches, then reads back the camera's angles and position after each step. Each test
 * starts with Scene.Start, optionally with PlantScene.Settings that pick the control scheme or
 * view. The screen points used fit a 1024 by 768 screen whose centre, 512,384, is where the
 * crosshair is drawn. Cam and Move are looked up on Camera.main at each use, so they follow
 * whichever scene the last Start built.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
	static Transform Cam { get { return Camera.main.transform; } }
	static CameraAndMovement Move { get { return Camera.main.GetComponent<CameraAndMovement>(); } }

	[Fact]
	public void MouseMoveTurnsTheViewWithPitchClamped()
	{
		Scene.Start(new PlantScene.Settings { View = true });
		Host.Frame();
		Assert.Contains(Host.Screen, d => d.Text == "ActiveCrosshair" && d.Rect.center == new Vector2(512, 384));
		// The first position only sets the reference, so the yaw stays 0. The 10 px move to 522
		// then gives 8 degrees, which is 0.8 degrees per pixel.
		Host.Mouse(512, 384);
		Assert.Equal(0, Cam.eulerAngles.y, 1);
		Host.Mouse(522, 384);
		Assert.Equal(8, Cam.eulerAngles.y, 1);
		// While Tab has paused the view, the 20 px move to 542 is not applied. After resuming,
		// only the 10 px from 542 to 552 counts, giving 8 + 8 = 16.
		Host.Key(KeyCode.Tab);
		Host.Mouse(542, 384);
		Host.Key(KeyCode.Tab);
		Host.Run(0.1f);
		Assert.Equal(8, Cam.eulerAngles.y, 1);
		Host.Mouse(552, 384);
		Assert.Equal(16, Cam.eulerAngles.y, 1);
		// Moving 100 px up would give 80 degrees of pitch at 0.8 per pixel. The asserts expect it
		// clamped at 60 up, which is 300 in Euler form, and at 60 down after the 400 px move down.
		Host.Mouse(522, 284);
		Assert.Equal(360 - 60, Cam.eulerAngles.x, 1);
		Host.Frame();
		Assert.DoesNotContain(Host.Screen, d => d.Text == "ActiveCrosshair");
		Host.Mouse(522, 684);
		Assert.Equal(60, Cam.eulerAngles.x, 1);
	}

	[Fact]
	public void MouseClickTurnsOnlyWhileDraggingOutsideTheDeadZones()
	{
		Scene.Start();
		// Plain moves in the default mode do not turn the view. Only the 10 px drag from 420 to
		// 430 does, at the same 8 degrees per 10 px.
		Host.Mouse(400, 400);
		Host.Mouse(420, 400);
		Assert.Equal(0, Cam.eulerAngles.y, 1);
		Host.Drag(430, 400, 0.2f);
		Assert.Equal(8, Cam.eulerAngles.y, 1);
		// After a rotation is written directly, Tare is called before any more input. The 1 px
		// vertical drag must then leave the written 30 degree pitch within a degree.
		Cam.rotation = Quaternion.Euler(30, 8, 0);
		Move.Tare();
		Host.Drag(430, 401, 0.1f);
		Assert.InRange(Cam.eulerAngles.x, 29, 31);
		// 1004,20 is the centre of the 40 px tab button at 984,0, which opens the side menu. The
		// later drag from 900 to 950 starts over the open menu and must leave the yaw at 8.
		Host.Click(1004, 20);
		Host.Run(1);
		Host.Mouse(900, 600);
		Host.Drag(950, 600, 0.2f);
		Assert.Equal(8, Cam.eulerAngles.y, 1);
		Assert.True(Move.CheckBlockout(new Vector2(100, 100)));
	}

	[Fact]
	public void KeysWalkAlongTheFacingAndLeftControlFlies()
	{
		Scene.Start();
		// One second of W ends near z = -19 at eye height 2, and half a second of D near x = 3;
		// both fit about 6 units per second.
		Host.Key(KeyCode.W, 1);
		Assert.InRange(Cam.position.z, -19.3f, -18.7f);
		Assert.Equal(2, Cam.position.y, 3);
		Host.Key(KeyCode.D, 0.5f);
		Assert.InRange(Cam.position.x, 2.7f, 3.3f);
		// Walking with a 30 degree upward pitch still stays level. Only once LeftControl turns
		// flying on does W climb, by 6 × sin 30 = 3 units, to a height near 5.
		Cam.rotation = Quaternion.Euler(-30, 0, 0);
		Move.Tare();
		Host.Key(KeyCode.W, 1);
		Assert.Equal(2, Cam.position.y, 3);
		Host.Key(KeyCode.LeftControl);
		Assert.True(Camera.main.GetComponent<CharacterMotor>().flying);
		Host.Key(KeyCode.W, 1);
		Assert.InRange(Cam.position.y, 4.7f, 5.3f);
		// Turning flying off restores gravity 10, and two seconds are enough to fall back to
		// height 2.
		Host.Key(KeyCode.LeftControl);
		Assert.Equal(10, Camera.main.GetComponent<CharacterMotor>().movement.gravity);
		Host.Run(2);
		Assert.Equal(2, Cam.position.y, 3);
		Cam.position = new Vector3(-26, 2, 18);
		Cam.rotation = Quaternion.identity;
		Move.Tare();
		Host.Key(KeyCode.W, 1);
		Host.Run(1);
		Assert.Equal(3.25f, Cam.position.y, 2);
		Host.Key(KeyCode.W, 2);
		Host.Run(1);
		Assert.Equal(2, Cam.position.y, 2);
	}

	[Fact]
	public void TabPausesMouseMoveAndOpensTheSideMenuInMouseClick()
	{
		Scene.Start();
		// In the default mode Tab opens the side menu, whose Overview shows after a second. In
		// MouseMove mode Tab instead toggles the controller, and while it is inactive W leaves the
		// position exactly unchanged.
		Host.Key(KeyCode.Tab);
		Host.Run(1);
		Assert.True(Scene.Shows("Overview"));
		Move.Mode = CameraAndMovement.ControlMethod.MouseMove;
		Host.Key(KeyCode.Tab);
		Assert.False(CameraAndMovement.Active);
		Vector3 p = Cam.position;
		Host.Key(KeyCode.W, 0.5f);
		Assert.Equal(p, Cam.position);
		Host.Key(KeyCode.Tab);
		Host.Key(KeyCode.W, 0.5f);
		Assert.NotEqual(p, Cam.position);
	}

	[Fact]
	public void ControlAndUILocksAreCountedPerHolder()
	{
		Scene.Start();
		GameObject a = new GameObject("A"), b = new GameObject("B");
		// Locks are kept per holder, not per call. A locks twice, yet one unlock releases it, so
		// the motor returns as soon as B, the last holder, unlocks. The UI lock follows the same
		// rule.
		CameraAndMovement.LockControl(a);
		CameraAndMovement.LockControl(a);
		CameraAndMovement.LockControl(b);
		CharacterMotor motor = Camera.main.GetComponent<CharacterMotor>();
		Assert.False(motor.enabled);
		CameraAndMovement.UnlockControl(a);
		Assert.False(motor.enabled);
		CameraAndMovement.UnlockControl(b);
		Assert.True(motor.enabled);
		CameraAndMovement.UILock(a);
		CameraAndMovement.UILock(a);
		CameraAndMovement.UILock(b);
		CameraAndMovement.UIUnlock(a);
		Assert.True(CameraAndMovement.isUIActive());
		CameraAndMovement.UIUnlock(b);
		Assert.False(CameraAndMovement.isUIActive());
	}

	[Fact]
	public void TouchscreenOneSteersWithADeadBandAndTouchscreenTwoUsesThePad()
	{
		Scene.Start(new PlantScene.Settings { Touchscreen1 = true });
		// In Touchscreen1 a 20 px sideways drag turns 20 degrees, one degree per pixel. Vertical
		// offsets of 10 and 30 px do not move the camera but 100 px does, and lifting the finger
		// returns the yaw to 0.
		Host.Touch(1, TouchPhase.Began, 500, 500);
		Host.Touch(1, TouchPhase.Moved, 520, 490);
		Assert.Equal(20, Cam.eulerAngles.y, 1);
		Vector3 p = Cam.position;
		Host.Touch(1, TouchPhase.Moved, 520, 470);
		Assert.Equal(p, Cam.position);
		Host.Touch(1, TouchPhase.Moved, 520, 400);
		Host.Run(0.5f);
		Assert.True(Vector3.Distance(p, Cam.position) > 1);
		Host.Touch(1, TouchPhase.Ended, 520, 400);
		Assert.Equal(0, Cam.eulerAngles.y, 1);

		Move.Mode = CameraAndMovement.ControlMethod.Touchscreen2;
		Host.Frame();
		Assert.Contains(Host.Screen, d => d.Text == "MoveOverlay");
		p = Cam.position;
		// Touch y is counted from the top of the 768 px screen, so this press is 250 px above the
		// bottom edge, on the pad that Touchscreen2 draws. It must walk the camera forward along
		// z.
		Host.Touch(2, TouchPhase.Began, 138, 768 - 250);
		Host.Run(0.5f);
		Assert.True(Cam.position.z > p.z + 1);
		Host.Touch(2, TouchPhase.Ended, 138, 768 - 250);
		// With Turning on, a 1 px drag after Tare must keep the written 30 degree pitch.
		Move.Turning = true;
		Cam.rotation = Quaternion.Euler(30, 0, 0);
		Move.Tare();
		Host.Touch(3, TouchPhase.Began, 600, 300);
		Host.Touch(3, TouchPhase.Moved, 600, 301);
		Assert.InRange(Cam.eulerAngles.x, 29, 31);
	}

	[Fact]
	public void EscapeClosesWhatIsOpenThenQuitsOrLoadsTheScene()
	{
		Scene.Start();
		// Escape first closes the open popup without quitting; Backspace then requests quit.
		Scene.ClickOn("Stove 2 Hot Blast Valve");
		Host.Frame();
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.False(Scene.Shows("Turn On"));
		Assert.False(Host.QuitRequested);
		Host.Key(KeyCode.Backspace);
		Assert.True(Host.QuitRequested);

		// With GoToScene set, Escape instead reloads the Plant level, so Stove 1 becomes a new
		// object.
		Scene.Start(new PlantScene.Settings { GoToScene = true });
		GameObject before = Scene.Object("Stove 1");
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.NotSame(before, Scene.Object("Stove 1"));
		Assert.Equal("Plant", Application.loadedLevelName);
	}
}
