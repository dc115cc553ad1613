/*
 * Once StatusChanged passes true, this writes Value as text into Variable every frame, and Active
 * is never cleared afterwards.
 */
using UnityEngine;
using LogicAPI;

public class ConditionalVariableValue : ComplexResponse 
{

	public SharedVariable Variable;

	public float Value = 100f;


	private bool Active;

	void Update ()
	{
		if (Active)
		{
			Variable.Value = Value.ToString();
		}
	}

	public override void StatusChanged (bool f)
	{
		if (f)
		{
			Active = true;
		}

	}
}
