/*
 * Step that, on the named object and every descendant, sets Visible true on each SharedVariable
 * and enables each DisplayMode component.
 */
using UnityEngine;

public class enablevision : ScriptStep
{
	public string Target;
	
	public override void Begin()
	{
		GameObject Targ = Parent.GetObjectByName(Target);
		
		// A missing object is logged, and the step still finishes so the script continues.
		if(Targ == null)
		{
			Debug.LogError("UNABLE TO FIND TARGET: "+Target);
		}
		else
		{
			EnableVision(Targ);
		}
		
		Finished ();
	}
	
	private void EnableVision(GameObject GO)
	{
		SharedVariable[] Comps = GO.GetComponents<SharedVariable>();
		
		foreach(SharedVariable S in Comps)
		{
			S.Visible = true;
		}
		
		DisplayMode[] M = GO.GetComponents<DisplayMode>();
		
		foreach(DisplayMode Mo in M)
		{
			Mo.enabled = true;
		}
		
		for(int i=0;i<GO.transform.GetChildCount();i++)
		{
			EnableVision(GO.transform.GetChild(i).gameObject);	
		}
	}
}
