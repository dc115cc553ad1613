/*
 * Step that turns the main camera toward a named object over Timing seconds. Begin finds the goal
 * rotation by calling LookAt, then puts the start rotation back. The step never blocks, so later
 * steps run during the turn.
 */
using UnityEngine;

public class cameralookat : ScriptStep
{
	public string Target;
	private Quaternion Start;
	private Quaternion End;
	private float StartTime;
	private Camera Cam;
	
	public float Timing = 2.0f;
	
	public override void Begin ()
	{
		Start = Camera.main.transform.rotation;
		
		GameObject Targ = Parent.GetObjectByName(Target);
		
		Cam = Camera.main;
		Cam.transform.LookAt(Targ.transform);
		
		End = Cam.transform.rotation;
		Cam.transform.rotation = Start;
		
		StartTime = Time.time;
	}
	
	public override void OnUpdate ()
	{
		float t = (Time.time - StartTime)/Timing;
		
		// Mathf.SmoothStep clamps t, so the frame that finishes the step still sets the exact end
		// rotation.
		if(t > 1)
		{
			Finished();	
		}
		
		Cam.transform.rotation = Quaternion.Slerp(Start,End,Mathf.SmoothStep(0,1,t));
	}
	
	public override void Reset()
	{
		// The rotation is undone only when the runner restores the camera.
		if (Parent.CameraReturn == ScriptSystem.CameraOnFinish.restore)
			Cam.transform.rotation = Start;
	}
	
	public override void Skip ()
	{
		Cam.transform.rotation = End;
	}
}
