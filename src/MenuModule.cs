/*
 * Defines the collapsible sections of a side menu. MenuModule is the base whose virtual Draw,
 * GetHeight, IsActive, Update and SubMenu the menu calls each frame, and six subclasses fill it
 * with option, overview, control, view, region and search buttons. The owning SideSlideMenu sets
 * Parent, sets ypos to the section's top before Draw, and sizes and clips each body from
 * GetHeight, so GetHeight has to cover what Draw lays out. A module whose Timer is null starts
 * collapsed; one given a timer at full percentage in the high state starts expanded. Several
 * modules act on components fetched from the main camera.
 */
using UnityEngine;

public class MenuModule
{
	public string Name;
	public bool Enabled;

	/// <summary>
	/// Drives expand and collapse; null means never opened, and the menu creates a timer on the
	/// first header click.
	/// </summary>
	public LinearTimer Timer;

	public SideSlideMenu Parent;

	/// <summary>
	/// Top of this section's body in panel coordinates, written by SideSlideMenu just before Draw;
	/// MenuSearch uses it to line up its side popups.
	/// </summary>
	public float ypos;

	/// <summary>
	/// Runs inside a GUI group whose origin is the body's top-left corner, so rows start at y 0;
	/// width is the usable body width.
	/// </summary>
	public virtual float Draw(float width) { return 0; }
	
	/// <summary>
	/// Full body height in pixels; the menu scales it by the expand animation and adds it when
	/// deciding on a scroll view.
	/// </summary>
	public virtual float GetHeight() { return 0;}

	/// <summary>
	/// An inactive module is skipped entirely, header included.
	/// </summary>
	public virtual bool IsActive() { return true; }

	public virtual void Update() {}

	/// <summary>
	/// Called for every module after the panel is drawn, outside its clip, to draw popups beside
	/// the panel.
	/// </summary>
	public virtual void SubMenu(float width) {}

}

public class MenuOptions : MenuModule
{
	CameraAndMovement Cam;

	IndustrialUI UI;

	public MenuOptions()
	{
		Name = "Options";
	}

	public override float Draw(float width)
	{
		// Components are looked up on first draw rather than in the constructor, then reused.
		if(Cam == null)
			Cam = Camera.main.GetComponent<CameraAndMovement>();

		if(UI == null)
			UI = Camera.main.GetComponent<IndustrialUI>();

		if(GUI.Button(new Rect(0,0,width,25), "Toggle Flight"))
			Cam.ToggleFlight();

		if(GUI.Button(new Rect(0,0+30,width,25), "UI Zoom: "+UI.ZoomLevel*100+"%"))
		{
			// Each click steps the zoom 1, 1.15, 1.25, 1.5 and back to 1. The checks run from the
			// highest step down so one click advances one step: testing 1 first would set 1.15,
			// and the later tests would then carry it on to 1.25 and 1.5 in the same click. A
			// value below 1.5 that is none of these steps is left unchanged.
			if(UI.ZoomLevel >= 1.5f)
				UI.ZoomLevel = 1;
			else
			{
				if(UI.ZoomLevel == 1.25f)
					UI.ZoomLevel = 1.5f;
				if(UI.ZoomLevel == 1.15f)
					UI.ZoomLevel = 1.25f;
				if(UI.ZoomLevel == 1)
					UI.ZoomLevel = 1.15f;
			}
		}

		if(GUI.Button(new Rect(0,0+90,width,25), "Quit"))
			Application.Quit();

		return 90;
	}

	public override float GetHeight()
	{
		return 120;
	}
}

public class MenuOverview : MenuModule
{
	public MenuOverview()
	{
		Name = "Overview";
		// Timer starts at full and in the high state, so this section opens expanded.
		Timer = new LinearTimer(0.5f);
		Timer.Percentage = 1;
		Timer.State = global::Timer.TimerState.high;
	}
	
	public override float Draw(float width)
	{
		if(GUI.Button(new Rect(0,0,width,25), "Show Introduction"))
		{
			IntroDisplay.StartIt();
			Parent.Hide();
		}
		
		return 30;
	}
	
	public override float GetHeight()
	{
		return 30;
	}
}

public class MenuControl : MenuModule
{
	CameraAndMovement CM;

	public MenuControl()
	{
		Name = "Control";
		Timer = new LinearTimer(0.5f);
		Timer.Percentage = 1;
		Timer.State = global::Timer.TimerState.high;

		Enabled = false;
		
		// Looked up at construction, so the main camera must carry CameraAndMovement when
		// SideSlideMenu.Start builds the modules.
		CM = Camera.main.GetComponent<CameraAndMovement>();
	}

	public override float Draw(float width)
	{
		// The button for the current mode gets the ActiveButton style, so the two buttons behave
		// as a radio pair.
		GUIStyle s = GUI.skin.button;
		if(CM.Mode == CameraAndMovement.ControlMethod.MouseClick)
			s = GUI.skin.GetStyle("ActiveButton");
		
		if(GUI.Button(new Rect(0,0,width,25), "Mouse Control", s))
		{
			CM.Mode = CameraAndMovement.ControlMethod.MouseClick;
			// Turning is switched off for mouse control and on for touch control.
			CM.Turning = false;
		}

		s = GUI.skin.button;
		if(CM.Mode == CameraAndMovement.ControlMethod.Touchscreen2)
			s = GUI.skin.GetStyle("ActiveButton");

		if(GUI.Button(new Rect(0,0+30,width,25), "Touch Control", s))
		{
			CM.Mode = CameraAndMovement.ControlMethod.Touchscreen2;
			CM.Turning = true;
		}

		return 60;
	}

	public override float GetHeight()
	{
		return 60;
	}

	public override bool IsActive()
	{
		// The section is listed only when the camera controller reports Convertible.
		if(!CM.Convertible)
			return false;
		
		return true;
	}
}

public class MenuView : MenuModule
{
	public MenuView()
	{
		Name = "View";
		Timer = new LinearTimer(0.5f);
		Timer.Percentage = 1;
		Timer.State = global::Timer.TimerState.high;
	}
	
	public override float Draw(float width)
	{
		// One button flips between hiding and showing indicators according to the current
		// visibility.
		if(IndicatorVis.IsVisible())
		{
			if(GUI.Button(new Rect(0,0,width,25), "Hide Indicators"))
				IndicatorVis.Off();
		}
		else
		{
			if(GUI.Button(new Rect(0,0,width,25), "Show Indicators"))
				IndicatorVis.On();
		}

		GUIStyle s = GUI.skin.button;
		DisplayModeBase Base = Camera.main.GetComponent<DisplayModeBase>();
		// An empty ModeName and "None" both count as normal view; clicking Normal View maps either
		// to empty.
		if(Base.ModeName == "None" ||
		   Base.ModeName == string.Empty)
			s = GUI.skin.GetStyle("ActiveButton");

		if(GUI.Button(new Rect(0,0+30,width,25), "Normal View", s))
		{
			if(Base.ModeName != string.Empty && 
			   Base.ModeName != "None")
				Base.ModeName = string.Empty;
		}

		s = GUI.skin.button;
		if(Base.ModeName == "Temperature")
			s = GUI.skin.GetStyle("ActiveButton");
		
		// Each mode button writes ModeName only when it differs, so clicking the already active
		// mode changes nothing.
		if(GUI.Button(new Rect(0,0+60,width,25), "Thermal View", s))
		{
			if(Base.ModeName != "Temperature")
				Base.ModeName = "Temperature";
		}

		s = GUI.skin.button;
		if(Base.ModeName == "Flow Rate")
			s = GUI.skin.GetStyle("ActiveButton");

		if(GUI.Button(new Rect(0,0+90,width,25), "Flow View", s))
		{
			if(Base.ModeName != "Flow Rate")
				Base.ModeName = "Flow Rate";
		}

		s = GUI.skin.button;
		if(Base.ModeName == "Valve State")
			s = GUI.skin.GetStyle("ActiveButton");

		if(GUI.Button(new Rect(0,0+120,width,25), "Valve State View", s))
		{
			if(Base.ModeName != "Valve State")
				Base.ModeName = "Valve State";
		}

		s = GUI.skin.button;
		if(Base.ModeName == "Alarms")
			s = GUI.skin.GetStyle("ActiveButton");
		
		if(GUI.Button(new Rect(0,0+150,width,25), "Alarm View", s))
		{
			if(Base.ModeName != "Alarms")
				Base.ModeName = "Alarms";
		}

		s = GUI.skin.button;
		if(Base.ModeName == "Contents")
			s = GUI.skin.GetStyle("ActiveButton");
		
		if(GUI.Button(new Rect(0,0+180,width,25), "Pipe Contents", s))
		{
			if(Base.ModeName != "Contents")
				Base.ModeName = "Contents";
		}
		
		// Seven rows at a 30-pixel pitch: the last starts at 180, so the section takes 180 + 30 =
		// 210.
		return 180+30;
	}

	public override float GetHeight()
	{
		return 180+30;
	}
}

public class MenuSubsystem : MenuModule
{
	/// <summary>
	/// Fetched lazily in GetHeight and IsActive; Draw relies on that, which holds because the menu
	/// calls IsActive before Draw each frame.
	/// </summary>
	DisplayModeBase Base;

	public MenuSubsystem()
	{
		Name = "Systems";
	}

	public override float Draw(float width)
	{
		float y = 0;
		for(int i=0;i<Base.Regions.Count;i++)
		{
			DisplayModeBase.RegionInfo inf = Base.Regions[i];
			// Enabled regions show in ActiveButton style; clicking a region calls Activate with
			// the opposite of its current state.
			if(inf.Region.gameObject.active)
			{
				if(GUI.Button(new Rect(0,y,width,25),Base.Regions[i].Region.Name, GUI.skin.GetStyle("ActiveButton")))
				{
					Base.Activate(Base.Regions[i].Region.gameObject, false);
				}
			}
			else if(GUI.Button(new Rect(0,y,width,25),Base.Regions[i].Region.Name))
			{
				Base.Activate(Base.Regions[i].Region.gameObject, true);
			}
			y+=30;
		}
		
		return 30 * Base.Regions.Count;
	}

	public override float GetHeight()
	{
		if(Base == null)
			Base = Camera.main.GetComponent<DisplayModeBase>();
		return 30 * Base.Regions.Count;
	}
	
	public override bool IsActive()
	{
		if(Base == null)
			Base = Camera.main.GetComponent<DisplayModeBase>();
		
		// Listed only when there are at least two regions to choose between.
		if(Base != null &&Base.Regions.Count > 1)
			return true;
		
		return false;
	}
}

public class MenuSearch : MenuModule
{
	/// <summary>
	/// SearchFor holds the text box contents, Results the open match list (null when closed),
	/// Chosen the picked item; ChosenIsBig and IsInteractive decide which buttons appear, and the
	/// two Show flags open the side popups drawn by SubMenu.
	/// </summary>
	string SearchFor = string.Empty;
	DisplayModeBase Base;
	Identity[] Results;
	Identity Chosen;
	bool None;
	NavRoute Route;
	FlyRoute FRoute;
	bool ChosenIsBig;
	bool ShowFindMenu = false;
	bool ShowInteractionMenu = false;
	
	bool IsInteractive;
	Interactor Int;
	string ActiveInteraction;
		
	public MenuSearch()
	{
		Name = "Search";
	}
	
	public override float Draw(float width)
	{
		float y = 0;
		string last = SearchFor;
		Color p = GUI.color;
		// The field turns red while there are no matches, including when empty, and green once an
		// item is chosen; GUI.color is restored right after.
		if(Results == null || Results.Length == 0)
			GUI.color = Color.red;
		if(Chosen != null)
			GUI.color = Color.green;
		SearchFor = GUI.TextField(new Rect(0,0,width,28),SearchFor);
		GUI.color = p;
		
		// A search reruns only when the text changed and drops the current choice; clearing the
		// text closes the results list.
		if(SearchFor != last && SearchFor != string.Empty)
		{
			Results = SearchIndex.Search(SearchFor);
			Chosen = null;
		}
		
		if(SearchFor == string.Empty)
			Results = null;
		
		
		y+= 35;
		
		if(Chosen != null)
		{
			// Find is offered only for items not flagged big.
			if(!ChosenIsBig)
			{
				if(GUI.Button(new Rect(0,y,width,25), "Find"))
				{
					ShowFindMenu = !ShowFindMenu;
				}
				y+= 30;
			}
			
			if(GUI.Button(new Rect(0,y,width,25), "Popup"))
			{
				IndustrialUI.Interact(Chosen.gameObject);
				Parent.Hide();
			}
			y+= 30;
			
			if(IsInteractive)
			{
				if(GUI.Button(new Rect(0,y,width,25), "Interact"))
				{
					ShowInteractionMenu = !ShowInteractionMenu;
					
					if(ShowInteractionMenu)
					{
						// A fresh Interactor is built each time the popup opens; if construction
						// throws, the previous Int stays.
						try
						{
							Int = new Interactor(Chosen.gameObject);
						}
						catch {}
					}
				}
				y+= 30;
			}
			
			if(GUI.Button(new Rect(0,y,width,25), "Interact"))
			{
				IndustrialUI.Interact(Chosen.gameObject);
				Parent.Hide();
			}
		}
		
		if(Chosen != null)
			return y;
		
		return 30;
	}
	
	public override void SubMenu(float width)
	{
		// Popups sit left of the panel at x = Screen.width - (width + 20) - 210; with width 180 on
		// a 1280-pixel screen, boxes start at x 870.
		float y = ypos;
		if(Results != null)
		{
			GUIStyle r = GUI.skin.GetStyle("SearchResults");
			GUIStyle r2 = GUI.skin.GetStyle("SearchResultDesc");
			
			y = this.ypos;
			if(Results.Length == 0)
			{
				GUI.Box (new Rect(Screen.width-(width+20)-200,y,200, 30), "No Matches Found");
			}
			else
			{
				float height = 30 * Results.Length;
				// A list that would run past the bottom is moved up: 10 results (300 px) at y 600
				// on an 800 px screen overflow by 100, so y becomes 600 - 110 = 490.
				if((height + y) > Screen.height)
				{
					y-=(height+y)-(Screen.height)+10;
				}
				
				
				Rect rr = new Rect(Screen.width-(width+20)-210,y,210,height+10);
				// The blockout rectangle is passed with y flipped to count from the screen bottom,
				// hence Screen.height - y - height.
				CameraAndMovement.BlockoutRect(new Rect(rr.x,Screen.height-rr.y-height, 210, height+10));
				GUI.Box (rr,string.Empty);
				y+=5;
				foreach(Identity I in Results)
				{
					if(GUI.Button(new Rect(Screen.width-(width+20)-200,y,195,30), I.Name, r))
					{
						// Picking closes the list and classifies the item: big when any
						// half-extent of its renderer bounds exceeds 5 (over 10 units across on
						// that axis), interactive when it has an Interaction component; otherwise
						// the interaction popup is closed.
						Chosen = I;
						ChosenIsBig = false;
						IsInteractive = false;
						Results = null;
						if(Chosen.renderer != null)
						{
							Bounds b = Chosen.renderer.bounds;
							if(b.extents.x > 5 || b.extents.y > 5 || b.extents.z > 5)
								ChosenIsBig = true;
						}
						
						Interaction Inter = Chosen.GetComponent<Interaction>();
						if(Inter != null)
						{
							IsInteractive = true;
							Int = new Interactor(Chosen.gameObject);
						}
						else
							ShowInteractionMenu = false;
					}
					GUI.Label (new Rect(Screen.width-(width+20)-200,y,195,30),I.Description, r2);
					y+= 30;
				}
			}
		}
		
		
			// The interaction popup starts 65 px below the results list, or below ypos when no
			// list is open.
			if(ShowInteractionMenu)
			{
				y+=65;
				
				// With no sub-items the popup lists interactions; choosing one runs and remembers
				// it, and if that yields no sub-items the popup and panel close. Otherwise the
				// sub-items are listed instead.
				if(Int.Subs.Count == 0)
				{
					
					float height = Int.Interactions.Count * 30;
					Rect r = new Rect(Screen.width-(width+20)-210,y,210,height+10);
					CameraAndMovement.BlockoutRect(new Rect(r.x,Screen.height-r.y-height, 210, height+10));
					GUI.Box(r, string.Empty);
					y+=5;
					
					foreach(string s in Int.Interactions)
					{
						if(GUI.Button(new Rect(Screen.width-(width+20)-200,y,195,25), s))
						{
							Int.Interact(s);
							ActiveInteraction=s;
							
							if(Int.Subs.Count == 0)
							{
								ShowInteractionMenu=false;
								Parent.Hide ();
							}
						}
						y+=30;
					}
				}
				else
				{
					float height = Int.Subs.Count * 30;
					Rect r = new Rect(Screen.width-(width+20)-210,y,210,height+10);
					CameraAndMovement.BlockoutRect(new Rect(r.x,Screen.height-r.y-height, 210, height+10));
					GUI.Box(r, string.Empty);
					y+=5;
					
					
					for(int i = 0; i < Int.Subs.Count; i++)
					{
						if(GUI.Button(new Rect(Screen.width-(width+20)-200,y,195,25), Int.Subs[i].Name))
						{
							// Picking a sub-item selects it and reruns the remembered interaction.
							Int.ActiveSubItem = i;
							Int.Interact(ActiveInteraction);
							if(Int.Subs.Count == 0)
							{
								ShowInteractionMenu=false;
							Parent.Hide ();
							}
						}
						y+=30;
					}
				}
				
				
			}
			
			
			
			// The find popup follows 35 px below whatever was drawn above it; its box is 90 + 10
			// px for three rows.
			if(ShowFindMenu)
			{
				y+=35;
				
				float local = 90;
				
				Rect r = new Rect(Screen.width-(width+20)-210,y,210,local+10);
				CameraAndMovement.BlockoutRect(new Rect(r.x,Screen.height-r.y-local, 210, local+10));
				GUI.Box(r, string.Empty);
				y+=5;
				if(GUI.Button(new Rect(Screen.width-(width+20)-200,y,195,25), "Guide To"))
				{
					// A guide replaces any earlier NavRoute, destroying its object, then aims a
					// new one at the chosen item; Toggle then closes the open panel.
					GameObject Nav = new GameObject("Navigation");
					if(Route != null)
					{
						Route.Cancel();
						Object.Destroy(Route.gameObject);
					}
					
					Route = Nav.AddComponent<NavRoute>();
					Route.Target = Chosen.gameObject;
					Route.Destination = Chosen.gameObject;
					Route.Indicator = Parent.NavMaterial;
					Route.TargetSize = 1;
					Parent.Toggle ();
					ShowFindMenu = false;
				}
				y+=30;
				
				if(GUI.Button(new Rect(Screen.width-(width+20)-200,y,195,25), "Walk To"))
				{
					// Walk To cancels and destroys both an earlier NavRoute and FlyRoute before
					// starting a FlyRoute at speed 2.2.
					GameObject Nav = new GameObject("Navigation");
					if(Route != null)
					{
						Route.Cancel();
						Object.Destroy(Route.gameObject);
					}
					if(FRoute != null)
					{
						FRoute.Cancel();
						Object.Destroy(FRoute.gameObject);
					}
					
					FRoute = Nav.AddComponent<FlyRoute>();
					FRoute.Target = Chosen.gameObject;
					FRoute.Destination = Chosen.gameObject;
					FRoute.Speed = 2.2f;
					ShowFindMenu = false;
					Parent.Toggle();
					
				}
				y+=30;
				
				if(GUI.Button(new Rect(Screen.width-(width+20)-200,y,195,25), "Go To"))
				{
					// Go To spawns a Teleport object carrying the panel's blank texture and the
					// destination.
					GameObject Teleporter = new GameObject("Teleporter");
					Teleport T = Teleporter.AddComponent<Teleport>();
					T.Tex = Parent.BlankTex;
					T.Dest = Chosen.gameObject;
					
					Parent.Toggle();
					
					ShowFindMenu = false;
				}
				
			}
			
			
	}
	
	public void GoToTarget(GameObject Dest)
	{
		// Samples the navigation mesh within 8 units of the target on area 0 only (mask 1 << 0)
		// and lifts the camera 2 units above the hit. If sampling fails the camera is not moved,
		// but Tare still runs.
		NavMeshHit hit;
		if(NavMesh.SamplePosition(Dest.transform.position, out hit, 8, 1 << 0))
		{
			Camera.main.transform.position = new Vector3(hit.position.x, hit.position.y+2,hit.position.z);
			if((hit.position - Dest.transform.position).magnitude < 3)
			{
				//If we are hugging a wall, back us away a bit.
				Vector3 v1 = new Vector3(hit.position.x, hit.position.y, hit.position.z);
				Vector3 v2 = new Vector3(Dest.transform.position.x, hit.position.y, Dest.transform.position.z);
				float magnitude = (v1-v2).magnitude;
				float Dist = 2.5f	;
				// The point moves 2.5 units further from the target in the horizontal plane: v2 is
				// the target at the hit's height, and Back = v1 + (v1 - v2) * 2.5 / |v1 - v2|. A
				// hit 1 unit away gives mult 2.5 and Back 3.5 units away; it is used only if it
				// resamples onto the mesh within 1 unit.
				float mult = Dist/magnitude;
				Vector3 Back = v1 + (v1-v2)*mult;
				if(NavMesh.SamplePosition(Back, out hit, 1, 1 << 0))
				{
					Camera.main.transform.position = new Vector3(hit.position.x, hit.position.y+2,hit.position.z);

				}

			}
			
			// Aims at the target from whichever position was kept.
			Camera.main.transform.LookAt(Dest.transform);
		}
		Camera.main.GetComponent<CameraAndMovement>().Tare();
	}
	
	/// <summary>
	/// Base height is 90 when an item is chosen; the Find button of an item that is not big and
	/// interactive items each add 30.
	/// </summary>
	public override float GetHeight ()
	{
		if(Chosen != null)
		{
			float b = 90;
			
			if(!ChosenIsBig)
				b += 30;
			
			if(IsInteractive)
				b+= 30;

			return b;
		}
		
		return 30;
	}
	
}
