/*
 * While its status is on, copies each frame the value of the SharedVariable on Source whose Name
 * equals SourceVariable into Variable. Init must run first to find it, and an unmatched name
 * leaves copying idle.
 */
using UnityEngine;
using LogicAPI;

public class ConditionalVariableCopy : ComplexResponse 
{

	public SharedVariable Variable;
	public GameObject Source;
	public string SourceVariable;

	private bool Active;
	SharedVariable Src;

	public override void Init ()
	{
		SharedVariable[] Vars = Source.GetComponents<SharedVariable>();
		
		for (int i=0;i<Vars.Length;i++)
		{
			if (SourceVariable == Vars[i].Name)
			{
				Src = Vars[i];
				break;
			}
		}
	}

	void Update () 
	{
		// Update Source

		if (Active)
		{
			if (Src != null)
			{
				Variable.Value = Src.Value;
			}

		}
	
	}

	public override void StatusChanged (bool f)
	{
		this.Active = f;
	}
}
