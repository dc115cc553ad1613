/*
 * Step that fades the alpha of every renderer's materials under a named object up and down. It
 * sets Persistent and finishes in Begin, so later steps go on while it pulses and it keeps running
 * in Active. MovedOn sets the alpha to 0 once the runner retires it.
 */
using UnityEngine;
using System.Collections.Generic;

public class alphapulse : ScriptStep
{
	public string Target;
	public float Speed = 1.0f;
	private float StartTime = -1;
	private List<GameObject> ObjectList = new List<GameObject>();
	
	public override void Begin ()
	{
		Persistent = true;
		
		GameObject Targ = Parent.GetObjectByName(Target);
		
		GetChildren(Targ);
		
		StartTime = Time.time;
	
		Finished();
	}
	
	public override void OnUpdate ()
	{
		bool flip = false;
		
		// For example, with Speed 1 and 1.25 s elapsed: 1.25 % 2 is greater than 1, so flip is
		// set, and mix is 0.25 turned into 0.75. Alpha rises from 0 to 1 over Speed seconds, then
		// falls back.
		if((Time.time - StartTime) % (Speed*2) > Speed)
		{
			flip = true;	
		}
		
		float mix = (Time.time - StartTime) % Speed / Speed;
		
		if(flip)
		{
			mix = 1-mix;	
		}
		
		foreach(GameObject GO in ObjectList)
		{
			Material[] Mats = GO.renderer.materials;
			
			for(int i=0;i<Mats.Length;i++)
			{
				Mats[i].color = new Color(Mats[i].color.r,Mats[i].color.g,Mats[i].color.b,mix);
			}
		}
	}
	
	private void GetChildren(GameObject GO)
	{
		for(int i=0;i<GO.transform.GetChildCount();i++)
		{
			GetChildren(GO.transform.GetChild(i).gameObject);
		}
		
		// The object itself is added after its children, but only if it has a renderer.
		if(GO.renderer != null && GO.renderer.materials != null)
		{
			ObjectList.Add(GO);
		}
	}
	
	public override void MovedOn ()
	{
		foreach(GameObject GO in ObjectList)
		{
			Material[] Mats = GO.renderer.materials;
			
			for(int i=0;i<Mats.Length;i++)
			{
				Mats[i].color = new Color(Mats[i].color.r,Mats[i].color.g,Mats[i].color.b,0);
			}
		}
	}
}
