using UnityEngine;
using System.Collections.Generic;

public class FindObjectViaNav : Interaction
{
	public GameObject Target;
	public Material Indicator;
	public float Offset = 0.01f;
	public float TargetSize = 2.0f;
	public Texture2D Black;
	public GUISkin Skin;

	private bool Following = false;
	private bool ShowMenu = false;
	private bool Approx = false;
	private NavMeshPath PathToFollow;
	private LinearTimer Fade;
	private GameObject OB;
	private LinearTimer ButtonFade;
	private LinearTimer Tmr;
	private Quaternion FromRotation;
	private Quaternion ToRotation;
	private List<ConnectedTo> Links = new List<ConnectedTo>();
	private GameObject Point;
	private NavRoute Route;
	private FlyRoute FRoute;
	
	private GameObject GO;	// Create a new game object for each nav to avoid conflicts with scene (nav) scripts
	
	public override void Interact (Interactor I)
	{
		// A previous route from this component exists, so on the first click the old marker object
		// is removed and the menu starts over.
		if (Route != null && I.ActiveSubItem == -1)
		{
			Name = "Find...";
			
			if (OB != null)
			{
				Destroy(OB);
			}
			OB = null;
			Point = null;
		}
		
		// Step 1, list whenever it's the first click...
		if (I.ActiveSubItem == -1)
		{
			Point = null;
			Links.Clear();
			ConnectedTo[] CS = GetComponents<ConnectedTo>();
			for (int i = 0; i < CS.Length; i ++)
			{
				if (CS[i].CType == ConnectedTo.ConnectionType.isolationpoint)
				{
					Links.Add(CS[i]);
					I.Subs.Add(new InteractionSubItem(CS[i].Name));
				}
			}
		}
		// Step 2, when specific subitem pressed...
		else if(Point == null)
		{
			// Relies on the sub item index from step 1 still matching Links; an index out of range
			// throws.
			Point = Links[I.ActiveSubItem].To;
			I.Subs.Add(new InteractionSubItem("Find Route"));
			I.Subs.Add(new InteractionSubItem("Walk To"));
			I.Subs.Add(new InteractionSubItem("Go To"));
			I.Subs.Add(new InteractionSubItem("Cancel"));
		}
		// Step 3, when one of the action buttons is pressed...
		else
		{
			// Indices 0, 1 and 2 follow the order the actions were added in step 2; 3 (Cancel)
			// starts nothing.
			if (I.ActiveSubItem == 0)
			{
				CreatePath(Point);
			}
			
			if (I.ActiveSubItem == 1)
			{
				CreateWalkingPath(Point);
			}
			
			if (I.ActiveSubItem == 2)
			{
				CreateTransport(Point);
			}
		}
	}
	
	private void CreateTransport(GameObject G)
	{
		// Only one helper object is kept per component; creating a new one destroys the previous
		// teleporter or route holder.
		if (GO != null)
		{
			if (FRoute != null)
				FRoute.Cancel();
			Destroy(GO);
		}
		GO = new GameObject("Teleporter");
		
		Teleport T = GO.AddComponent<Teleport>();
		
		T.Tex = Black;
		
		// Target of the navigation
		T.Dest = G;
	}
	
	private void CreatePath(GameObject G)
	{
		if (GO != null)
		{
			if (FRoute != null)
				FRoute.Cancel();
			Destroy(GO);
		}
		GO = new GameObject("Navigation");
		
		// Stop the current route if there is one
		if (Route != null)
		{
			// Cancel runs before Destroy so the route can stop itself before its object goes.
			Route.Cancel();
			Destroy(Route.gameObject);
		}
		
		Route = GO.AddComponent<NavRoute>();
		
		Route.Target = G;
		
		// Target of the path..Used to generate the path
		Route.Destination = G;
		Route.Indicator = Indicator;
		Route.TargetSize = 1;
	}
	
	private void CreateWalkingPath(GameObject G)
	{
		if (GO != null)
		{
			if (Route != null)
				Route.Cancel();
			Destroy(GO);
		}
		GO = new GameObject("Navigation");
		
		// Stop the current route if there is one
		if (FRoute != null)
		{
			FRoute.Cancel();
			Destroy(FRoute.gameObject);
		}
				
		FRoute = GO.AddComponent<FlyRoute>();
				
		FRoute.Target = G;
			
		// Target of the path..Used to generate the path
		FRoute.Destination = G;
        // Walking pace used for the fly route.
        FRoute.Speed = 2.2f;
	}
}
