/*
 * Step that, on the named object and every descendant, sets Visible false on each SharedVariable
 * and disables each DisplayMode component.
 */
using UnityEngine;

public class disablevision : ScriptStep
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
			DisableVision(Targ);
		}
		
		Finished ();
	}
	
	private void DisableVision(GameObject GO)
	{
		SharedVariable[] Comps = GO.GetComponents<SharedVariable>();
		
		foreach(SharedVariable S in Comps)
		{
			S.Visible = false;
		}
		
		DisplayMode[] M = GO.GetComponents<DisplayMode>();
		
		foreach(DisplayMode Mo in M)
		{
			Mo.enabled = false;
		}
		
		for(int i=0;i<GO.transform.GetChildCount();i++)
		{
			DisableVision(GO.transform.GetChild(i).gameObject);	
		}
	}
}
