using UnityEngine;

public class IntroDisplay : MonoBehaviour,EscapableAction {

	public ControlInfo[] Controls;
	public GUISkin Skin;
	public Font HDPIFont;

	private ScriptSystem Sys;

	/// <summary>
	/// Static, so StartIt needs no instance; the next Update consumes and clears it.
	/// </summary>
	private static bool StartIntro;

	public static void StartIt () {
		StartIntro=true;
	}

	public Texture2D ControlLogo;

	private float maxwidth=-1;

	bool FirstRun;

	LinearTimer CountUp;
	int indx;

	public float TimeToAppearance=5;

	/// <summary>
	/// Update and Escaped dereference Cam and PlantRuleObject, so this must run before them.
	/// </summary>
	void Start() {
		Cam=Camera.main;
		indx=0;
		CountUp=new LinearTimer(1);
		CountUp.Start();
		Mode=-1;
		PlantRuleObject=GameObject.Find("Plant Rules");
	}

	void OnGUI () {
		GUI.skin=Skin;
		// The height grows 35 pixels per control; for example, 3 controls give 3*35-5=100.
		CameraAndMovement.BlockoutRect(new Rect(10,Screen.height-55-Controls.Length*35,200,Controls.Length*35-5));
		for (int i=0;i<Controls.Length;i++) {
			// Names must match ButtonPress's strings exactly, or the press does nothing.
			if (GUI.Button(new Rect(10,60+i*35,200,30),Controls[i].Name+" ("+Controls[i].Key+")")) ButtonPress(Controls[i].Name);
		}
	}

	void ButtonPress(string S) {
		if (S=="Introduction") {

			// A script that finished but has not yet been cleared also passes, since Playing is
			// false.
			if (Sys==null || !Sys.Playing) {
				Escapable.AddEscapable(this);
				DisplayModeBase DD=Camera.main.GetComponent<DisplayModeBase>();
				if (DD.ModeName!="None") DD.ModeName="None";
				CameraAndMovement.LockControl(gameObject);
				Sys=ScriptSystem.RunScript("plantwalkthrough","Introductions",Camera.main.gameObject,null);
				Sys.AutoContinue=false;
				Sys.CameraControl=true;
				Sys.CameraReturn=ScriptSystem.CameraOnFinish.leave;
				// Restored by Update when the script ends, or by Escaped.
				PlantRuleObject.active=false;
			}
		}

		if (S=="Indicators") {
			DisplayModeBase DD=Camera.main.GetComponent<DisplayModeBase>();
			// Indicators toggle only in "None" mode; otherwise the press is ignored.
			if (DD.ModeName=="None") {
				IndicatorVis IV=Camera.main.GetComponent<IndicatorVis>();
				IV.Visible=!IV.Visible;
			}
		}
		if (S=="Pipework View") {
			DisplayModeBase DD=Camera.main.GetComponent<DisplayModeBase>();
			// Pressing while in this mode returns to "None"; from any other mode it switches
			// straight here.
			if (DD.ModeName!="Contents") DD.ModeName="Contents"; else DD.ModeName="None";
		}
		if (S=="Thermal View") {
			DisplayModeBase DD=Camera.main.GetComponent<DisplayModeBase>();
			if (DD.ModeName!="Temperature") DD.ModeName="Temperature"; else DD.ModeName="None";
		}
		if (S=="Flow View") {
			DisplayModeBase DD=Camera.main.GetComponent<DisplayModeBase>();
			if (DD.ModeName!="Flow Rate") DD.ModeName="Flow Rate"; else DD.ModeName="None";
		}

		if (S=="Valve View") {
			DisplayModeBase DD=Camera.main.GetComponent<DisplayModeBase>();
			if (DD.ModeName!="Valve State") DD.ModeName="Valve State"; else DD.ModeName="None";
		}

		if (S=="Fly") {
			CameraAndMovement CameraM=Camera.main.GetComponent<CameraAndMovement>();
			CameraM.ToggleFlight();
		}
	}

	private int Mode;
	private Vector3 CameraPos;
	private Quaternion CameraRot;

	private Camera Cam;

	private float LastStill;

	private GameObject PlantRuleObject;

	void Update() {

		// The script ended by itself, so control, Plant Rules and the escape registration are
		// released once.
		if (Sys!=null && !Sys.Playing) {
			Sys=null;
			CameraAndMovement.UnlockControl(gameObject);
			PlantRuleObject.active=true;
			Escapable.RemoveEscapable(this);
		}



		if (CameraPos!=Cam.transform.position) {LastStill=Time.time;CameraPos=Cam.transform.position;}
		if (CameraRot!=Cam.transform.rotation) {LastStill=Time.time;CameraRot=Cam.transform.rotation;}

		// A playing script keeps LastStill current, so the idle timer counts only after it stops.
		if (Sys!=null && Sys.Playing) {LastStill=Time.time;}

		// Mode becomes 5 only on the key/StartIt path. For example, if the script ends at t=20 and
		// the camera stays still, the reset fires after t=25.
		if (Mode==5 && Time.time-LastStill>5) {
			Mode=-1;
			CountUp.Reset();
			CountUp.Duration=1;
			CountUp.Start();
		}

		// The flag is cleared even when a script is already running, so that request is dropped.
		if (Input.GetKeyDown(KeyCode.I) || StartIntro) {
			StartIntro=false;
			if (Sys==null) {
				Mode=5;
				FirstRun=false;
				CameraAndMovement.LockControl(gameObject);
				DisplayModeBase DD=Camera.main.GetComponent<DisplayModeBase>();
				if (DD.ModeName!="None") DD.ModeName="None";
				Sys=ScriptSystem.RunScript("plantwalkthrough","Introductions",Camera.main.gameObject,null);
				Sys.AutoContinue=false;
				Sys.CameraControl=true;
				Sys.CameraReturn=ScriptSystem.CameraOnFinish.leave;
				Escapable.AddEscapable(this);
			}
		}
	}

	public void Escaped () {
		if (Sys!=null) {
			// Sys is nulled, so Update's end-of-script branch does not unlock a second time.
			Sys.Stop();Destroy(Sys);Sys=null;
			CameraAndMovement.UnlockControl(gameObject);
			PlantRuleObject.active=true;

			DisplayModeBase DD=Camera.main.GetComponent<DisplayModeBase>();
			if (DD.ModeName!="None") DD.ModeName="None";

			Screen.showCursor=true;

			Escapable.RemoveEscapable(this);
		}
	}
}
