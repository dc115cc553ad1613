/*
 * Step that clones a template found by a "Base/Child" name, makes the clone active and attaches it
 * to the target. It sets Persistent without finishing, so child elements run while the marker
 * shows; Skip or Cleanup destroys the clone.
 */
using UnityEngine;

public class pointat : ScriptStep
{
	public string Target;
	public string With;
	
	private GameObject Targ;
	private GameObject Clone;
	
	public override void Begin()
	{
		Targ = Parent.GetObjectByName(Target);
		GameObject Clonable = Parent.GetInactiveObjectByName(With);
		
		if(Targ == null)
		{
			Debug.LogError("UNABLE TO FIND TARGET: "+Target);
			Finished();
			return;
		}
		
		Clone = (GameObject)UnityEngine.Object.Instantiate(Clonable);
		Activate(Clone);
		
		// The clone is parented first, then placed at the centre of the target's renderer bounds
		// and moved one unit along its own up axis.
		Clone.transform.parent = Targ.transform;
		Clone.transform.position = Targ.renderer.bounds.center;
		Clone.transform.Translate(0,1,0);
		
		Persistent = true;
		
	}
	
	private void Activate(GameObject G)
	{
		G.active = true;
		
		for(int i=0;i<G.transform.GetChildCount();i++)
		{
			Activate(G.transform.GetChild(i).gameObject);
		}
	}
	
	public override void Skip ()
	{
		UnityEngine.Object.Destroy(Clone);
		Clone = null;
		Finished();
	}
	/// <summary>
	/// The Clone check lets this run after Skip without destroying twice.
	/// </summary>
	public override void Cleanup()
	{
		if(Clone != null)
		{
			UnityEngine.Object.Destroy(Clone);
			Clone = null;
		}
		
		base.Cleanup();
	}
}
