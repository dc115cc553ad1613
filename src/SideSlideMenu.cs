/*
 * Hosts the modules in a panel that slides in from the right edge behind a tab button.
 * SlideInTimer drives the slide: null means closed and shows a tab that creates it, and reaching
 * the low state drops it again. Each OnGUI sums active module heights, adds a scroll view when
 * they exceed the screen, draws headers and expanding bodies, then lets every module draw side
 * popups. LateUpdate reports the panel and tab rectangles to the camera controller's Blockout.
 */
using UnityEngine;
using System.Collections.Generic;

public class SideSlideMenu : MonoBehaviour {

	public LinearTimer SlideInTimer;
	public List<MenuModule> Modules = new List<MenuModule>();

	public GUISkin Skin;
	public int Width = 200;
	public Texture2D Tab;


	public Material NavMaterial;

	public Texture2D BlankTex;

	private CameraAndMovement Cam;

	public float ypos;


	private Vector2 ScrollPos = new Vector2(0,0);
	
	/// <summary>
	/// Opens when closed, collapsed or closing, and closes when opening or open.
	/// </summary>
	public void Toggle()
	{
		if(SlideInTimer == null)
		{
			SlideInTimer = new LinearTimer(0.5f);
			SlideInTimer.Start();
		}
		else if(SlideInTimer.State == Timer.TimerState.low || 
		        SlideInTimer.State == Timer.TimerState.falling)
			SlideInTimer.Upwards();
		else
			SlideInTimer.Downwards();
	}

	/// <summary>
	/// The order here is the order of sections in the panel.
	/// </summary>
	void Start()
	{
		AddModule(new MenuOverview());
		AddModule(new MenuView());
		AddModule(new MenuSubsystem());
		AddModule(new MenuSearch());
		AddModule(new MenuControl());
		AddModule(new MenuOptions());
	}

	void AddModule(MenuModule Mod)
	{
		Modules.Add(Mod);
		// Parent lets modules hide or toggle the panel and read NavMaterial and BlankTex.
		Mod.Parent = this;
	}

	public void Hide()
	{
		// Needs an existing timer; modules call it only from Draw or SubMenu, which run only while
		// the panel is open.
		SlideInTimer.Downwards();
	}

	void Update()
	{
		foreach(MenuModule Mod in Modules)
		{
			Mod.Update();
		}
	}

	void LateUpdate()
	{
		//Check block out
		if(SlideInTimer != null)
		{
			// The panel box and the tab use the smoothed value to match where OnGUI draws them.
			float p = Mathf.SmoothStep(0,1, SlideInTimer.Percentage);
			Rect Box = new Rect(Screen.width-Width*p,0,Width+10,Screen.height);
			Cam.Blockout(Box);

			Rect Lever = new Rect ((Screen.width-Tab.width)-Width*p,(Screen.height-Tab.height),Tab.width,Tab.height);
			Cam.Blockout(Lever);
		}
		else
		{
			// Cam is first assigned in OnGUI, which runs after LateUpdate, so the first LateUpdate
			// has no Cam.
			if(Cam == null) return;
			Rect Lever = new Rect (Screen.width-Tab.width,(Screen.height-Tab.height),Tab.width,Tab.height);
			Cam.Blockout(Lever);
		}

	}

	void OnGUI()
	{
		if(Cam == null)
			Cam = Camera.main.GetComponent<CameraAndMovement>();


		GUI.skin = Skin;
		//Opening Button

		if(SlideInTimer == null)
		{
			//Button to open it.
			if(GUI.Button(new Rect (Screen.width-Tab.width,0,Tab.width,Tab.height),string.Empty,Skin.GetStyle("TabButtonOpen")))
			{
				SlideInTimer = new LinearTimer(0.75f);
				SlideInTimer.Start();
			}
		}

	
		if(SlideInTimer != null)
		{
			string s = "TabButtonClose";
			SlideInTimer.Update();

			//Guess menu is animating out as timer reversed.
			if(SlideInTimer.State == Timer.TimerState.falling)
				s = "TabButtonOpen";

			float percentage = Mathf.SmoothStep(0,1, SlideInTimer.Percentage);
			if(GUI.Button(new Rect (Screen.width-Tab.width-Width*percentage,0,Tab.width,Tab.height),string.Empty,Skin.GetStyle(s)))
				SlideInTimer.Downwards();

			// Once closing reaches low the timer is dropped, so the next frame shows the opening
			// tab again.
			if(SlideInTimer.State == Timer.TimerState.low)
			{
				SlideInTimer = null;
				return;
			}
			//Menu background.
			Rect r = new Rect(Screen.width-Width*percentage,0,Width+10, Screen.height);
			GUI.Box(r,string.Empty);

			//Get total height of module titles and contents
			float Height = 0;
			// Used only to decide on and size the scroll view.
			foreach(MenuModule Mod in Modules)
			{
				if(Mod.IsActive())
				{
					//Add title height
					// Each active module adds 40 for its title row; collapsed bodies add nothing.
					Height += 40;
					if(Mod.Timer != null)
					{
						if(Mod.Timer != null && Mod.Timer.State != Timer.TimerState.low)
						{
							Height += Mod.GetHeight();
						}
					}
				}
			}
			//If we are taller than the screen, add a scrollview
			Rect view;
			if(Height > Screen.height)
			{
				r = new Rect(r.x+5, r.y, r.width - 10, r.height);
				view = new Rect(Screen.width-Width*percentage+10,10,Width-20, Height+20);
				ScrollPos = GUI.BeginScrollView (r, ScrollPos, view);
			}


			// Running top of the next row: 35 per header, then the animated body height plus 10.
			ypos = 10;
			foreach(MenuModule Mod in Modules)
			{
				if(!Mod.IsActive())
					continue;

				// Contractable while opening or open, Expandable otherwise.
				string driver = "Expandable";
				if(Mod.Timer != null)
				{
					if(Mod.Timer.State == Timer.TimerState.rising || 
					   Mod.Timer.State == Timer.TimerState.high)
						driver = "Contractable";
				}

				if(GUI.Button(new Rect(r.x+10,ypos,r.width-30,28), Mod.Name, GUI.skin.GetStyle(driver)))
				{
					if(Mod.Timer == null)
					{
						Mod.Timer = new LinearTimer(0.5f);
						Mod.Timer.Start();
					}
					else if(Mod.Timer.State == Timer.TimerState.rising ||
					        Mod.Timer.State == Timer.TimerState.high)
						Mod.Timer.Downwards();
					else
						Mod.Timer.Upwards();
				}
				ypos += 35;
				
				if(Mod.Timer != null && Mod.Timer.State != Timer.TimerState.low)
				{
					Mod.Timer.Update();
					
					//Calculate again as timers may have updated
					float CHeight = Mod.GetHeight();
					// SmoothStep eases the visible fraction and the group clips the rest; the View
					// section's 210 at percentage 0.5 shows 105.
					float instanceHeight = CHeight * Mathf.SmoothStep(0,1, Mod.Timer.Percentage);
					GUI.BeginGroup(new Rect(r.x+10,ypos,r.width-30,instanceHeight));
					// Set before Draw so SubMenu can place popups level with this section.
					Mod.ypos = ypos;
					Mod.Draw(Width-20);
					ypos += instanceHeight+10;
					GUI.EndGroup();
					
				}
			}
			if(Height > Screen.height)
				GUI.EndScrollView();



			//Submemus
			foreach(MenuModule Mod in Modules)
			{
				// Drawn after the scroll view ends so popups are not clipped to the panel.
				Mod.SubMenu(Width-20);
			}

		}
	}
}
