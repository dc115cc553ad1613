/*
 * Step that finds an object, possibly inactive, by a "Base/Child" name, makes it and every
 * descendant active, and finishes at once.
 */
using UnityEngine;

public class activate : ScriptStep
{
	public string Target = string.Empty;
	
	public override void Begin()
	{
		GameObject G = Parent.GetInactiveObjectByName(Target);

		Activate(G);
		
		Finished();
	}
	
	private void Activate(GameObject GO)
	{
		for(int i=0;i<GO.transform.GetChildCount();i++)
		{
			Activate(GO.transform.GetChild(i).gameObject);
		}
		
		GO.active = true;
	}
}
