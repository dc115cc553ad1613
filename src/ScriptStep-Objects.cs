/*
 * Steps that move, emit, point and focus objects by name. moveobject eases an object from its
 * position to another object's position plus an offset over Timing seconds. Reset and Skip jump to
 * the start or the end. emit waits for a particle system to start and then stop. pointer activates
 * a marker hierarchy and places it facing a target. focus sets the parent's FocusedObject.
 */
using UnityEngine;
using System;

public class moveobject : ScriptStep {
	
	public string Target;
	public string To;
	public string Offset = string.Empty;
	public float Timing = 2;
	
	
	private Vector3 Start;
	private Vector3 End;
	private GameObject Ob;
	private float StartTime;
	
	public override void Begin () {
		Ob = Parent.GetObjectByName(Target);
		Start = Ob.transform.position;
	
		
		GameObject T = Parent.GetObjectByName(To);
		// Same offset format as movecamera; an empty Offset keeps (1,1,1).
		Vector3 O = new Vector3(1,1,1);
		if (Offset != string.Empty) {
			string[] I = Offset.Split(new char[]{','});
			O = new Vector3(float.Parse(I[0]),float.Parse(I[1]),float.Parse(I[2]));
		}
		End = T.transform.position + O;
		
		
		
		
		Debug.Log("Moving To " + End);
		
		
		StartTime = Time.time;
	}
	
	public override void OnUpdate () {
		// Fraction of Timing elapsed: Timing 2 and 1 s gives 0.5. SmoothStep clamps its input, so
		// frames past 1 also land on End.
		float DT = (Time.time - StartTime) / Timing;
		
		if (DT > 1) {
			Ob.transform.position = End;
			Finished();
		}
		
		Ob.transform.position = new Vector3(Mathf.SmoothStep(Start.x,End.x,DT),Mathf.SmoothStep(Start.y,End.y,DT),Mathf.SmoothStep(Start.z,End.z,DT));
			
	}
	
	/// <summary>
	/// Returns the object to where Begin found it.
	/// </summary>
	public override void Reset () {
		Ob.transform.position = Start;
	}
	
	public override void Skip () {
		Ob.transform.position = End;
	}
}

public class pulseemitter : ScriptStep {
	
	public string Target;
	
	public override void Begin ()
	{
		GameObject G = Parent.GetObjectByName(Target);
		ParticleSystem P = G.GetComponent<ParticleSystem>();
		
		// Only turns emission on, without calling Play, and finishes at once.
		P.enableEmission = true;
		
		Finished();
	}
}

public class emit : ScriptStep {
	
	public string Target;
	private ParticleSystem Sys;
	private bool WasRunning;
	
	public override void Begin ()
	{
		GameObject G = Parent.GetObjectByName(Target);
		Sys = G.GetComponent<ParticleSystem>();
		Sys.enableEmission = true;
		Sys.Play();
		// WasRunning stops the step from ending before the system reports playing. It finishes on
		// the first frame isPlaying turns false after being true.
		WasRunning = false;
	}
	
	public override void OnUpdate ()
	{
		if (Sys.isPlaying) {
			WasRunning = true;
		}
		if (Sys.isPlaying == false && WasRunning == true) {
			Debug.Log("Emission Complete!");
			Finished();
		}
	}
}

public class pointer : ScriptStep {
	
	public string Target;
	public string Obj;
	public string Offset = string.Empty;
	
	
	private Quaternion Start;
	private Quaternion End;
	private float StartTime;
	
	public override void Begin () {
		GameObject O = Parent.GetObjectByName(Obj);
		GameObject TT = Parent.GetObjectByName(Target);
		// The marker and all its children are switched on before being placed.
		Activate(O);
		Vector3 T = new Vector3(1,1,1);
		if (Offset != string.Empty) {
			string[] I = Offset.Split(new char[]{','});
			T = new Vector3(float.Parse(I[0]),float.Parse(I[1]),float.Parse(I[2]));
		}
		// The marker sits at the target plus the offset and faces the target.
		O.transform.position = TT.transform.position + T;
		O.transform.LookAt(TT.transform);
		Finished();
	}
	
	/// <summary>
	/// Depth-first: each child subtree is set before the object itself.
	/// </summary>
	private void Activate(GameObject GO) {
		for (int I = 0; I < GO.transform.GetChildCount(); I++) {
			Activate(GO.transform.GetChild(I).gameObject);
		}
		GO.active = true;
	}
	
	private void Deactivate(GameObject GO) {
		for (int I = 0; I < GO.transform.GetChildCount(); I++) {
			Deactivate(GO.transform.GetChild(I).gameObject);
		}
		GO.active = false;
	}
	
	
}

/// Camera focuses on the target

public class focus : ScriptStep {
	
	public string Target;
	
	public override void Begin ()
	{
		// An empty or "none" target clears focus.
		if (Target == string.Empty || Target == "none") {
			Parent.FocusedObject = null;
			Finished();
			return;
		}
		// Looks the object up with GameObject.Find rather than the parent's name lookup. A miss
		// leaves FocusedObject null, and the step still finishes.
		Parent.FocusedObject = GameObject.Find(Target);
		if (Parent.FocusedObject == null) {
			Debug.LogWarning("Instruction System: Focus Object '" + Target + "' Not Found");
		}
		Finished();
	}
}
