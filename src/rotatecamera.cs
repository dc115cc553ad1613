/*
 * Turns the main camera to face a named object over Duration seconds by slerping between the
 * starting rotation and the look-at rotation. Skip jumps straight to the end rotation.
 */
using UnityEngine;

public class rotatecamera : ScriptStep {

	public string Target;
	public string Duration = "1";
	
	private Quaternion InitialRotation;
	private Quaternion FinalRotation;
	private float StartTime;
	private float RealDuration = 1;
	
	public override void Begin () {
	
		
		GameObject O = Parent.GetObjectByName(Target);
		InitialRotation = Camera.main.transform.rotation;
		// LookAt only computes the end rotation; the camera is set back right after.
		Camera.main.transform.LookAt(O.transform);
		FinalRotation = Camera.main.transform.rotation;
		Camera.main.transform.rotation = InitialRotation;
		RealDuration = float.Parse (Duration);
		StartTime = Time.time;
	}
	
	public override void Skip () {
		Camera.main.transform.rotation = FinalRotation;
		base.Skip ();
	}
	
	public override void OnUpdate () {
		// Duration 2 and 0.5 s elapsed gives 0.25. Quaternion.Slerp clamps its input, so the write
		// after finishing stays at FinalRotation.
		float Fraction = (Time.time - StartTime) / RealDuration;
		if (Fraction > 1) {
			Camera.main.transform.rotation = FinalRotation;
			Finished();
		}
		Camera.main.transform.rotation = Quaternion.Slerp(InitialRotation,FinalRotation,Fraction);
	}
}
