/*
 * Mirrors the same-named SharedVariable on From. Start finds it by Name and copies its range,
 * format and value, and Update copies the value each frame. With no match nothing changes.
 */
using UnityEngine;
using LogicAPI;

public class SimulatedFlowVariable : SharedVariable
{

	public GameObject From;


	private SharedVariable Frm;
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

		if (Frm != null)
		{
			Name = Frm.Name;
			Minimum = Frm.Minimum;
			Maximum = Frm.Maximum;
			Format = Frm.Format;
			Value =Frm.Value;
		}


	}

	// Update is called once per frame
	void Update () 
	{	
		if (Frm != null)
		{
			Value= Frm.Value;
		}
	}
}
