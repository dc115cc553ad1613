/*
 * Base class for one script step. The runner sets Parent and calls Begin, then calls OnUpdate and
 * OnGUI each frame, and reads Complete, Blocking and Persistent to decide when to move on.
 */
using UnityEngine;

public class ScriptStep
{
	public ScriptSystem Parent;
	public bool Complete;
	public bool Blocking;
	public bool Persistent;
	
	public virtual void Begin()
	{
	
	}
	
	public virtual void EndPersistent()
	{
		Persistent = false;	
	}
	
	public virtual bool AllowChildren()
	{
		return true;	
	}
	
	public virtual void Reset()
	{
	
	}
	
	public virtual void Skip()
	{
		
	}
	
	public virtual void Cleanup()
	{
		
	}
	
	public virtual void OnUpdate()
	{
		
	}
	
	public virtual void OnGUI()
	{
		
	}
	
	public virtual void MovedOn()
	{
	}
	
	protected void Finished()
	{
		Complete = true;
		Blocking = false;
	}
}
