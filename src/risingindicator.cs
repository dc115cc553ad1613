/*
 * Step that clones a template, sizes it to the target's largest bounds dimension and moves it
 * upward from the target's centre by the target's height over Duration seconds. It fades in green
 * over the first tenth and out over the last tenth. It does not block, and it finishes and
 * destroys the clone when time runs out.
 */
using UnityEngine;

public class risingindicator : ScriptStep
{
	
	public string Target;
	public string With;
	public string Duration = "1";
	
	private GameObject Targ;
	private GameObject Clone;
	private float Timing = 1;
	private Vector3 PositionFrom = Vector3.zero;
	private Vector3 PositionTo = Vector3.zero;
	private float StartTime = -1;
	
	public override void Begin()
	{
		Targ = Parent.GetObjectByName(Target);
		GameObject Clonable = Parent.GetInactiveObjectByName(With);
		
		try{
		 // If Duration does not parse, Timing keeps 1.
		 Timing = float.Parse(Duration);
		}catch{}
		
		Clone = (GameObject)UnityEngine.Object.Instantiate(Clonable);
		Activate(Clone);
		
		// Get the highest/lowest point from the gameobject and its children
		
		Vector2 Extent = GetObjectVerticalExtent(Targ);
		
		float Range = Extent.y - Extent.x;
		
		// The clone starts at the renderer's bounds centre, or at the transform position when
		// there is no renderer, and rises straight up by Range.
		PositionFrom = Targ.renderer != null ? Targ.renderer.bounds.center : Targ.transform.position;
		PositionTo = new Vector3(PositionFrom.x,PositionFrom.y+Range,PositionFrom.z);
		Clone.transform.position = PositionFrom;
		
		float TargSize = GetObjectSize(Targ);
		
		Clone.transform.localScale = new Vector3(TargSize,TargSize,TargSize);

		StartTime = Time.time;
	}
	
	private Vector2 GetObjectVerticalExtent(GameObject G)
	{
		// Vector2(Min,Max)
		Vector2 MinMax = Vector2.zero;
		
		if(G.renderer != null)
		{
			Bounds B = G.renderer.bounds;
			
			// MinMax starts at (0,0), so the minimum is never above 0 and the maximum never below
			// 0; a target spanning y 2 to 5 gives (0,5) and a Range of 5.
			if(B.center.y + B.extents.y > MinMax.y)
			{
				MinMax = new Vector2(MinMax.x,B.center.y + B.extents.y);
			}
			
			if(B.center.y - B.extents.y < MinMax.x)
			{
				MinMax = new Vector2(B.center.y - B.extents.y,MinMax.y);
			}
		}
		
		for(int i=0;i<G.transform.GetChildCount();i++)
		{
			Vector2 Temp = GetObjectVerticalExtent(G.transform.GetChild(i).gameObject);
			
			if(Temp.y > MinMax.y)
			{
				MinMax = new Vector2(MinMax.x,Temp.y);
			}
			
			if(Temp.x < MinMax.x)
			{
				MinMax = new Vector2(Temp.x,MinMax.y);
			}
		}
		
		return MinMax;
	}
	
	
	private float GetObjectSize(GameObject G)
	{
		// Uses the first renderer met: the object's own if it has one, otherwise the largest
		// result among its children. Bounds of size (2,3,1) give 3.
		if(G.renderer != null)
		{
			Bounds B = G.renderer.bounds;
			
			float Largest = B.size.x;
			
			if(B.size.y > Largest)
			{
				Largest = B.size.y;
			}
			
			if(B.size.z > Largest)
			{
				Largest = B.size.z;
			}
			
			return Largest;
		}
		else
		{
			float Largest = 0;
			
			for(int i=0;i<G.transform.GetChildCount();i++)
			{
				float Size = GetObjectSize(G.transform.GetChild(i).gameObject);
				
				if(Size > Largest)
				{
					Largest = Size;
				}
			}
			
			return Largest;
		}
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
		if(Clone != null)
		{
			UnityEngine.Object.Destroy(Clone);
			Clone = null;
		}
		
		Finished();
	}
	
	public override void Cleanup ()
	{
		if(Clone != null)
		{
			UnityEngine.Object.Destroy(Clone);	
		}
	}
	

	
	public override void OnUpdate ()
	{
		
		// After the clone is destroyed, the step does nothing more.
		if(Clone == null)
		{
			return;
		}
		
		float Progress = ((Time.time - StartTime)/Timing);
		
		// For example, a Progress of 0.05 gives alpha 0.5 while fading in, 0.95 gives alpha 0.5
		// while fading out, and between 0.1 and 0.9 the colour is left as last set.
		if(Progress >= 1)
		{
			Progress = 1;
			Finished();
			
			UnityEngine.Object.Destroy(Clone);
			Clone = null;
			return;
		}else if(Progress < 0.1f)
		{
			float Mix = Progress * 10;
			Clone.renderer.material.SetColor("_Color",new Color(0,1,0,Mix));	
		}else if(Progress > 0.9f)
		{
			float Mix = 1-((Progress - 0.9f)*10);
			Clone.renderer.material.SetColor("_Color",new Color(0,1,0,Mix));	
		}
		
		Clone.transform.position = Vector3.Lerp(PositionFrom,PositionTo,Progress);
	}
}
