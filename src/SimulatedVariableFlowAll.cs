/*
 * Copies SharedVariable values from the From object every frame. SimulatedVariableFlow links one
 * existing variable by Name on each side. SimulatedVariableFlowAll creates a matching
 * SharedVariable on its own object for each one on From and copies them by index.
 */
using UnityEngine;
using System.Collections.Generic;
using LogicAPI;

public class SimulatedVariableFlow : MonoBehaviour 
{
	
	public GameObject From;

	public string Name;
	
	private SharedVariable Frm;

	private SharedVariable To;
	// Use this for initialization
	void Start () 
	{
		SharedVariable []  Sets = From.GetComponents<SharedVariable>();
		
		foreach (SharedVariable st in Sets)
		{
			if (st.Name == Name)
			{
				Frm = st;
				break;
			}
		}
		
		 Sets = this.gameObject.GetComponents<SharedVariable>();
		
		foreach (SharedVariable st in Sets)
		{
			if (st.Name == Name)
			{
				To = st;
				break;
			}
		}

	}
	
	// Update is called once per frame
	void Update () 
	{	
		// Copies only when both names were found in Start.
		if (Frm != null && To != null)
		{
			To.Value= Frm.Value;
		}
	}
}

public class SimulatedVariableFlowAll : MonoBehaviour 
{
	
	public GameObject From;
	

	private SharedVariable[] FromSet;
	private SharedVariable[] ToSet;

	// Use this for initialization
	void Start () 
	{
		List<SharedVariable> ToVars = new List<SharedVariable>();


		FromSet =From.GetComponents<SharedVariable>();


		foreach (SharedVariable st in FromSet)
		{

			SharedVariable NewVar = this.gameObject.AddComponent<SharedVariable>();
			NewVar.Name=st.Name;
			NewVar.Format=st.Format;
			NewVar.Value=st.Value;
			NewVar.Maximum=st.Maximum;
			NewVar.Minimum=st.Minimum;

			ToVars.Add(NewVar);
		}

		ToSet = ToVars.ToArray();
		// Asks the InteractionSystem on the main camera to refresh its list after the components
		// are added, so a main camera carrying that component is required.
		Camera.main.GetComponent<InteractionSystem>().UpdateList();
	}
	
	// Update is called once per frame
	void Update () 
	{	
		for (int i=0;i<ToSet.Length;i++)
		{
			// ToSet[i] was created from FromSet[i], so the indices line up; variables added to
			// From later are not mirrored.
			ToSet[i].Value=FromSet[i].Value;
		}
	}
}
