/*
 * Step that sets a named object and all its descendants inactive, children first, and finishes at
 * once.
 */
using UnityEngine;

public class deactivate : ScriptStep
{
	public string Target;
	
	public override void Begin()
	{
		GameObject G = Parent.GetObjectByName(Target);
		
		Deactivate(G);
		
		Finished();
	}
	
	private void Deactivate(GameObject GO)
	{
		for(int i=0;i<GO.transform.GetChildCount();i++)
		{
			Deactivate(GO.transform.GetChild(i).gameObject);
		}
		
		GO.active = false;
	}
}
