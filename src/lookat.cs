 /*
  * Step that turns a named object by a SmoothStep slerp. Begin finds the goal rotation with
  * LookAt, then restores the start rotation; Reset jumps back to the start and Skip jumps to the
  * goal.
  */
 using UnityEngine;

/// <summary>
/// Rotates Obj to face Target over Timing seconds, starting from Obj's own rotation.
/// </summary>
public class lookat : ScriptStep
{
	public string Target;
	public string Obj;
	private Quaternion Start;
	private Quaternion End;
	private float StartTime;
	private GameObject Ob;
	
	public float Timing = 2.0f;
	
	public override void Begin ()
	{
		GameObject Targ = Parent.GetObjectByName(Target);
		
		Ob = Parent.GetObjectByName(Obj);
		Start = Ob.transform.rotation;
		Ob.transform.LookAt(Targ.transform);
		
		End = Ob.transform.rotation;
		Ob.transform.rotation = Start;
		
		StartTime = Time.time;
	}
	
	public override void OnUpdate ()
	{
		// For example, with Timing 2 and 1 s elapsed, t is 0.5, SmoothStep gives 0.5 and the
		// object is halfway; past 1, SmoothStep clamps to the goal.
		float t = (Time.time - StartTime)/Timing;
		
		if(t > 1)
		{
			Finished();	
		}
		
		Ob.transform.rotation = Quaternion.Slerp(Start,End,Mathf.SmoothStep(0,1,t));
	}
	
	public override void Reset()
	{
		Ob.transform.rotation = Start;
	}
	
	public override void Skip ()
	{
		Ob.transform.rotation = End;
	}
}
