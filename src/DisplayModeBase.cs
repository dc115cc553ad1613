/*
 * Switches the scene between its normal look and named visualisation modes, driven by buttons,
 * hotkeys or any code that sets ModeName. Each frame Update compares ModeName with OldModeName,
 * and a difference starts a 0.5 s flare. The mode itself is applied only when the flare peaks:
 * other objects get OtherMaterial, with a backup taken first, or get their backed-up materials
 * back, and the tagged objects are rebuilt into ToUpdate. Between switches Update reads the values
 * behind ToUpdate and eases ViewMinimum and ViewMaximum toward the visible extremes. OnGUI draws
 * the flare, the logo, the title bar and the range text that Update builds.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisplayModeBase : MonoBehaviour {
	// Tag for objects with variables that need to be visualised
	public string TagName = "Visualisation";
	// This string must equal one of the DisplayModes names to visualise
	// Setting it to None and the Default will be rendered
	public string ModeName = "None";
	
	// Private controls to track state changes and formats etc
	private string DisplayFormat;
	/// <summary>
	/// Update compares this with ModeName every frame, and any difference is treated as a mode
	/// change.
	/// </summary>
	private string OldModeName = "None";
	/// <summary>
	/// Backup of the original materials of every mesh-rendered object, filled by SetOthers and
	/// restored and emptied by ResetOthers; a non-empty list means the override is in place.
	/// </summary>
	private List<OtherObject> OtherObjects = new List<OtherObject>();
	/// <summary>
	/// Tagged objects are looked up only once, in Start, so objects tagged later are never
	/// visualised.
	/// </summary>
	private GameObject[] List;
	
	public bool GlowOnEffect = true;
	
	// Materials for non-visualisation mode objects
	public Material OtherMaterial;
	
	// Other textures 
	public Texture2D FlareTexture;
	public Texture2D PointerTexture;
	public Texture2D Black;
	
	// Automatic minimum and maximum
	private float ViewMinimum = 800.0f;
	/// <summary>
	/// Both are set to -1 when a mode is applied, which makes the next Update take the frame's
	/// extremes directly instead of easing toward them.
	/// </summary>
	private float ViewMaximum = 2000.0f;
	/// <summary>
	/// Start points of the SmoothStep easing toward new extremes.
	/// </summary>
	private float OldViewMinimum;
	private float OldViewMaximum;
	
	// Display format performed on ViewMinimum and ViewMaximum when visualising
	// The resulting string is put at the bottom of the screen
	private string RangeDesc = string.Empty;
	
	// Annimation speed for min/max tracking
	private float ViewTrackSpeed = 0.5f;
	
	// Default material for objects without a material mode set
	public Material DefaultVariableMaterial;
	
	// The actual modes (assign in the editor)
	public DisplayModeInfo[] DisplayModes;
	public GUISkin Skin;
	
	// Flare Effect
	private LinearTimer FlareTiming;
	
	// Mode has finished loading
	[HideInInspector]
	public bool Active = false;
	
	// The active mode
	private DisplayModeInfo ActiveMode = null;
	
	// Logo
	int ModeID = -1;
	bool DisplayLogo = false;
	
	// Tracking Extremes (as world co-ordinates)
	private Vector3 HighPos;
	private float HighValue;
	/// <summary>
	/// Index into ToUpdate of the highest value this frame, or -1 when nothing qualified; LowPoint
	/// works the same way.
	/// </summary>
	private int HighPoint = -1;
	
	/// <summary>
	/// Extremes from the frame that last restarted the easing; a change in either restarts it.
	/// </summary>
	private float LastHighValue , LastLowValue;
	
	private Vector3 LowPos;
	private float LowValue;
	private int LowPoint = -1;
	
	/// <summary>
	/// Runs for 2 s and drives the easing of the view range.
	/// </summary>
	private LinearTimer ViewTrackTimer ;
	
	/// Map regions to visualisation
	public List<RegionInfo> Regions = new List< RegionInfo >();
	
	/// <summary>
	/// Walks up from T toward the root and adds the first DisplayRegion not yet in Regions, then
	/// stops; regions already listed are passed over and the walk continues upward. For example, an
	/// object under region A, which sits under region B, adds A on the first call and B on a later
	/// call.
	/// </summary>
	private void GetRegion( Transform T )
	{
		DisplayRegion DR = T.gameObject.GetComponent<DisplayRegion>();
		if(DR != null)
		{
			bool found = false;
			for(int i =0 ; i < Regions.Count ; i++)
			{
				if(Regions[i].Region == DR)
				{
					found = true;
					break;
				}
			}
			if(!found)
			{
				RegionInfo R;
				R.Region = DR;
				R.Inactive = false;
				Regions.Add(R);
				return;
			}
		}
		if(T.parent != null)
			GetRegion(T.parent);
	}
	
	/// <summary>
	/// One visualised renderer, backed either by a shared variable (V) or by a heat map (HMap);
	/// each constructor sets only one of the two.
	/// </summary>
	class UpdateInfo
	{
		public Renderer R;
		public SharedVariable V;
		public bool HadShadows = true;
		public bool HadCollider;
		public HeatMap HMap;
		public UpdateInfo(Renderer Ra,HeatMap Mp)
		{
			R = Ra;
			HMap = Mp;
		}
		public UpdateInfo(Renderer Ra,SharedVariable Va)
		{
			R = Ra;
			V = Va;
		}
		/// <summary>
		/// Gives the variable's text if there is one, otherwise the heat map's maximum or minimum
		/// depending on high, otherwise an empty string.
		/// </summary>
		public string FormatValue( bool high )
		{
			if(V != null)
			{
				return (V.AsString());
			}
			if(HMap != null)
			{
				if(high)
				{
					return HMap.MaximumAsString();
				}
				return (HMap.MinimumAsString());
			}
			return "";
		}
	}

	// Characters to render 
	private List< UpdateInfo > ToUpdate = new List< UpdateInfo >();
	
	// Current transparensy level for my own models 
	private float AlphaLevel = 0.05f;
	
	public struct RegionInfo
	{
		public bool Inactive;
		public DisplayRegion Region;
	}

	/// <summary>
	/// Caches the tagged objects and creates the range-easing timer before any Update runs.
	/// </summary>
	private void Start()
	{
		List = GameObject.FindGameObjectsWithTag(TagName);
		ViewTrackTimer = new LinearTimer(2.0f);
	}
	
	/// <summary>
	/// True from SetEverything or ResetEverything until the flare peak has applied the change; mode
	/// changes made inside Update leave it false.
	/// </summary>
	public bool Transitioning { get { return InTransition; } }
	
	/// <summary>
	/// The flare covers the whole screen with a fade driven by FlareTiming. The logo is scaled to a
	/// fifth-and-a-bit of the screen width while keeping its aspect ratio: on a 1100 px screen the
	/// width is 200, so a 400x100 logo gets ratio 0.5 and is drawn at 200x50.
	/// </summary>
	private void OnGUI()
	{
		GUI.skin = Skin;
		
		// Draw Flare
		if(FlareTexture != null && FlareTiming != null)
		{
			if(FlareTiming != null)
				GUIEffects.FadeIn(FlareTiming);
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),FlareTexture);
		}
		
		if(ActiveMode != null)
		{
			if(ActiveMode.Logo != null && DisplayLogo)
			{
				float scale = (Screen.width/5.5f);
				float ratio = scale / ActiveMode.Logo.width;
				GUI.color = Color.white;
				GUI.DrawTexture(new Rect(10,10,ActiveMode.Logo.width*ratio,ActiveMode.Logo.height*ratio),ActiveMode.Logo);
			}
			
			if(DisplayLogo)
			{
				// The bar's alpha is half of 1 minus the flare progress, so the bar fades in as
				// the flare fades out.
				if(FlareTiming != null)
					GUI.color = new Color(1,1,1,(1-FlareTiming.Percentage) * 0.5f);
				else
					GUI.color = new Color(1,1,1,0.5f);
				
				GUI.DrawTexture(new Rect(0,Screen.height-30,Screen.width,30),Black);
				GUI.color = Color.white;
				
				GUI.Label(new Rect(10, Screen.height-30, Screen.width, 30), ActiveMode.Title,GUI.skin.GetStyle("ViewName"));
				
				// The range text appears only when the last applied mode matched at least one
				// variable.
				if(ActiveVariables)
					GUI.Label( new Rect(0,Screen.height-30,Screen.width-10,30) , RangeDesc,GUI.skin.GetStyle("ViewDetail"));
			}
		}
		
		// Draw Overlay
		if(ActiveMode != null && ActiveMode.Overlay == DisplayModeInfo.OverlayMode.scale)
		{
			// A black rectangle 2 px larger on each side frames the 150x20 scale image.
			GUI.DrawTexture(new Rect(8,8,154,24),Black);
			GUI.DrawTextureWithTexCoords(new Rect(10,10,150,20),ActiveMode.ScaleImage,new Rect(0,0,1,1));
		}
	}
	
	// Used to force all objects into a specific rendering style
	public void SetEverything( string ViewName )
	{
		// An empty backup means SetOthers must take a fresh one at the flare peak.
		if(OtherObjects == null || OtherObjects.Count == 0)
			BackupNeeded = true;
			
		DisplayModeInfo M = new DisplayModeInfo();
		M.ReplaceOthers = true;
		// A fresh mode with only a title is non-null, so at the flare peak Active becomes true and
		// the others are overridden.
		ActiveMode = new DisplayModeInfo();
		ActiveMode.Title = ViewName;
		
		ModeName = "Custom";
		// Setting both names to the same value keeps Update from treating "Custom" as a name to
		// look up in DisplayModes.
		OldModeName = "Custom";
		InTransition = true;
		
		FlareTiming = new LinearTimer( 0.5f );
		FlareTiming.Start();
	}
	
	// Forces all objects back into their previous state
	public void ResetEverything()
	{
		// Nothing was overridden, so there is nothing to restore.
		if(OtherObjects.Count == 0)
			return;
		
		// A null mode makes the flare peak set Active to false and call ResetOthers; the empty
		// name is handled like "None".
		ActiveMode = null;
		ModeName = "";
		OldModeName = "";
		
		FlareTiming = new LinearTimer( 0.5f );
		FlareTiming.Start();
		
		InTransition = true;
	}

	private void Update()
	{
		if(Input.GetButtonDown("Next Vision Mode"))
		{
			ModeID ++;
			// Going past the last mode returns to no mode: with 3 modes, ModeID 2 becomes 3, which
			// is at least 3, so it goes back to -1. Clearing OldModeName makes sure the change is
			// seen.
			if(ModeID >= DisplayModes.Length)
			{
				OldModeName = "";
				ModeName = "None";
				ModeID = -1;
			}
			else
				ModeName = DisplayModes[ModeID].Name;
		}
		
		if(Input.GetButtonDown("Previous Vision Mode"))
		{
			ModeID --;
			// Stepping back from no mode does not wrap to the last mode: -1 becomes -2 and is
			// reset to -1.
			if(ModeID <= -1)
			{
				OldModeName = "";
				ModeName = "None";
				ModeID = -1;
			}
			else
				ModeName = DisplayModes[ModeID].Name;
		}
		
		if(Input.GetButtonDown("Cancel All Vision Modes"))
		{
			// Cancelling is possible only after a mode has actually been applied at a flare peak.
			if(Active)
			{
				Debug.Log("Cancelling!");
				OldModeName = "";
				ModeName = "None";
			}
		}
		
		// The timer is advanced only while it is rising, so it stays still once it is high or
		// reset.
		if(ViewTrackTimer.State == Timer.TimerState.rising)
			ViewTrackTimer.Update();
			
		// Extremes
		bool Visible = false;
		// Sentinels that any real value replaces; they are reset every frame.
		HighValue = -99999;
		LowValue = 99999;
		HighPoint = -1;
		LowPoint = -1;
		
		// Span comes from the range as it was before this frame's easing.
		var Span = ViewMaximum - ViewMinimum;
		if(ToUpdate.Count > 0)
		{
			int ID = 0;
			foreach( UpdateInfo I in ToUpdate )
			{
				// Heat maps are counted only while visible, using Minimum as their low and Minimum
				// + Maximum as their high; their positions are world positions, while variable
				// positions below are screen points.
				if(I.V == null && I.HMap != null && I.R.isVisible)
				{
					if(I.HMap.Minimum < LowValue)
					{
						LowPos = I.HMap.transform.position;
						LowPoint = ID;
						LowValue = I.HMap.Minimum;
					}
					// A heat map keeps its span in Maximum, so its top is Minimum + Maximum.
					if(I.HMap.Minimum + I.HMap.Maximum > HighValue)
					{
						HighPos = I.HMap.transform.position;
						HighPoint = ID;
						HighValue = I.HMap.Minimum + I.HMap.Maximum;
					}
					DisplayFormat = I.HMap.Format;
					Visible = true;
				}
				
				float V;
				try
				{
					// Entries whose value does not parse as a float skip the rest of the loop
					// body; heat-map entries have no variable, so they end here as well.
					V = float.Parse(I.V.Value);
				}
				catch
				{
					continue;
				}
				
				if(I.R.isVisible)
				{
					Vector3 Screen = Camera.main.WorldToScreenPoint(I.R.transform.position);
					// Only points in front of the camera count as extremes, but the level and
					// slide below are still applied to them.
					if(Screen.z >= 0)
					{
						if(V > HighValue)
						{
							HighValue = V;
							HighPoint = ID;
							HighPos = Screen;
						}
						if(V < LowValue)
						{
							LowValue = V;
							LowPoint = ID;
							LowPos = Screen;
						}
						Visible = true;
					}
					
					// Normalised level within the current view range, e.g. V=1400 with range
					// 800..2000 gives 0.5; a zero span gives 0.
					I.R.material.SetFloat("_Level", Span == 0 ? 0 : (V - ViewMinimum)/Span);
					if(ActiveMode != null && ActiveMode.Slide != DisplayModeInfo.TextureSlide.none)
					{
						Vector2 TexOff = I.R.material.GetTextureOffset("_MainTex");
						if(ActiveMode.Slide == DisplayModeInfo.TextureSlide.yaxis)
						{
							// The y slide is scaled by frame time and the x slide is not; the % 1
							// keeps the offset's size below 1, and a negative offset stays
							// negative.
							var Off = V * ActiveMode.SlideScale * Time.deltaTime;
							var NewPos = new Vector2(TexOff.x,(TexOff.y-Off)%1);
							I.R.material.SetTextureOffset("_MainTex",NewPos);
						}
						if(ActiveMode.Slide == DisplayModeInfo.TextureSlide.xaxis)
							I.R.material.SetTextureOffset("_MainTex",new Vector2((TexOff.x+(V * ActiveMode.SlideScale))%1,TexOff.y));
							
					}
				}
				++ID;
			}
		}
		
		// Boundaries
		if(ViewMaximum == -1 && ViewMinimum == -1)
		{
			ViewMaximum = HighValue;
			ViewMinimum = LowValue;
		}
		
		// Example: the range is 800..2000 and the extremes become 1000..1500. The old bounds are
		// stored and the 2 s timer restarts, SmoothStep moves the maximum from 2000 to 1500 and
		// the minimum from 800 to 1000, and once the timer is high the range snaps to them and the
		// timer is reset.
		if( HighValue != LowValue && HighValue != -99999)
		{
			if(HighValue != LastHighValue || LowValue != LastLowValue)
			{
				OldViewMaximum = ViewMaximum;
				OldViewMinimum = ViewMinimum;
				LastHighValue = HighValue;
				LastLowValue = LowValue;
				ViewTrackTimer.Reset();
				ViewTrackTimer.Start();
			}
			if(ViewTrackTimer.State == Timer.TimerState.rising)
			{
				ViewMaximum = Mathf.SmoothStep(OldViewMaximum , HighValue , ViewTrackTimer.Percentage);
				ViewMinimum = Mathf.SmoothStep(OldViewMinimum , LowValue, ViewTrackTimer.Percentage);
			}
			if(ViewTrackTimer.State == Timer.TimerState.high)
			{
				ViewMaximum = HighValue;
				ViewMinimum = LowValue;
				ViewTrackTimer.Reset();
			}
		}
		
		// The variable at the high point supplies the format; otherwise the format from the last
		// heat map seen this frame is kept.
		if(HighPoint != -1 && ToUpdate[HighPoint].V != null)
		{
			DisplayFormat = ToUpdate[HighPoint].V.Format;
		}
		
		if(Visible == false)
		{
			RangeDesc = "No Objects Visible";
		}
		else
		{
			if(ViewMaximum == ViewMinimum)
			{
				if(ViewMaximum == -1)
					RangeDesc = "No Objects Visible";
				else
				{
					// A format that starts with '|' is a lookup table of "|value=label" entries,
					// matched against the value's ToString. For example, "|0=Off|1=On" with a
					// maximum of 1 gives "All On"; when nothing matches, the previous text stays.
					if(DisplayFormat[0] == '|')
					{
						string[] Split = DisplayFormat.Split('|');
						int D;
						for(D=1; D < Split.Length;D ++)
						{
							string[] h = Split[D].Split('=');
							if(h.Length > 1)
							{
								if(ViewMaximum.ToString() == h[0])
								{
									RangeDesc = "All " + h[1];
									break;
								}
							}
						}
					}
					else
						RangeDesc = string.Format(DisplayFormat,string.Format("{0:0}",ViewMaximum));
				}
			}	
			else
			{
				// Update ranges
				if(DisplayFormat[0] == '|')
				{
					string[] Split = DisplayFormat.Split('|');
					int D;
					for(D=1; D < Split.Length;D ++)
					{
						string[] h = Split[D].Split('=');
						if(h.Length > 1)
						{
							if(ViewMinimum.ToString() == h[0])
							{
								RangeDesc = h[1];
								break;
							}
						}
					}
					// The minimum and maximum labels are joined by " - "; each is looked up in the
					// table in the same way.
					RangeDesc += " - ";
					for(D=1; D < Split.Length;D ++)
					{
						string[] h = Split[D].Split('=');
						if(h.Length > 1)
						{
							if(ViewMaximum.ToString() == h[0])
							{
								RangeDesc += h[1];
								break;
							}
						}
					}
				}
				else
				{
					RangeDesc = string.Format(DisplayFormat , string.Format("{0:0}",ViewMinimum));
					RangeDesc += " - " ;
					RangeDesc += string.Format(DisplayFormat ,string.Format("{0:0}",ViewMaximum));
				}
			}
			
		}
		
		// Heat maps are given the eased range so that they use the same scale as the variables.
		foreach( UpdateInfo I in ToUpdate )
		{
			if(I.V == null && I.HMap != null)
			{
				I.HMap.ViewMinimum = ViewMinimum;
				I.HMap.ViewMaximum = ViewMaximum;
			}
		}
		
		// Transparency
		if(OtherObjects != null && OtherObjects.Count > 0)
		{
			// The mouse wheel changes the tint alpha only while other objects are overridden.
			var Adj = Input.GetAxis("Mouse ScrollWheel");
			if(Adj != 0 )
			{
				AlphaLevel += Adj * 0.1f;
				BumpAlpha(AlphaLevel);
			}
		}
		
		if(OldModeName != ModeName)
		{
			// Leaving a mode only starts the flare; the actual restore happens at its peak.
			if(ModeName == "" || ModeName == "None")
			{	
				ActiveMode = null;
				FlareTiming = new LinearTimer( 0.5f );
				FlareTiming.Start();
			}
			else
			{
				// Materials of other objects are only backed up when coming from no mode, as
				// the last flare's peak left it; switching between modes keeps the first backup.
				if(!Active)
					BackupNeeded = true;
				else
					BackupNeeded = false;
					
				// A name that matches no mode leaves ActiveMode null and starts no flare.
				ActiveMode = null;
				foreach(DisplayModeInfo M in DisplayModes)
				{
					if(M.Name == ModeName)
					{
						ActiveMode = M;
						
						FlareTiming = new LinearTimer( 0.5f );
						FlareTiming.Start();
						break;
					}
				}
			}
			OldModeName = ModeName;
		}
		
		foreach(DisplayModeInfo M in DisplayModes)
		{
			// Pressing the hotkey of the mode that is already active turns it off. OldModeName is
			// set as well, so the name-change block above does not act on it in the next frame.
			if(Input.GetKeyDown(M.Hotkey))
			{						
				if(ActiveMode != M)
				{
					FlareTiming = new LinearTimer( 0.5f );
					FlareTiming.Start();
					if(!Active)
					{
						BackupNeeded = true;
					}
					else
					{
						BackupNeeded = false;
					}
					ActiveMode = M;
					ModeName = M.Name;
					OldModeName = ModeName;
				}
				else
				{
					FlareTiming = new LinearTimer( 0.5f );
					FlareTiming.Start();
					ActiveMode = null;
					ModeName = "None";
					OldModeName = ModeName;
				}
			}
		}
		
		// Everything below runs only while a flare is in progress.
		if(FlareTiming == null)
			return;
		
		FlareTiming.Update();
		if(FlareTiming.State == Timer.TimerState.falling)
		{
		}
		// The flare has faded back out; clearing it stops OnGUI from drawing it.
		if(FlareTiming.State == Timer.TimerState.low)
		{
			FlareTiming = null;
			return;
		}
		// At the flare's peak the screen is covered, so materials, visibility and the tracked list
		// are swapped here.
		if(FlareTiming.State == Timer.TimerState.high)
		{
			if(ActiveMode == null)
				Active = false;
			else
				Active = true;
				
			if(Active)
			{
				// The others are changed only when OtherMaterial is assigned, in either direction.
				if(OtherMaterial != null)
				{
					SetOthers(OtherMaterial);
				}
			}
			else
			{
				if(OtherMaterial != null)
				{
					ResetOthers();
				}	
			}
						
			// Last frame's entries are kept so that objects leaving a mode can get back their
			// recorded shadow setting.
			List< UpdateInfo > Previous = new List< UpdateInfo >(ToUpdate);
			ToUpdate.Clear();
			
			// Regions are rebuilt when entering a mode; when leaving, they are kept so the loop
			// below can reactivate them.
			if(ModeName != "" && ModeName != "None")
				Regions.Clear();
			
			// Update the world
			Material Mat = DefaultVariableMaterial;
			// The active mode can have a special material for non-material mode objects
			if(ActiveMode != null && ActiveMode.VariableMaterial != null)
				Mat = ActiveMode.VariableMaterial;

			ActiveVariables = false;
			for(int i = 0 ; i < List.Length ; i ++)
			{
				MeshRenderer Renderer;
				// A tagged object destroyed since Start makes GetComponent throw, and that object
				// is skipped.
				try{
					 Renderer = List[i].GetComponent<MeshRenderer>();
				} catch { continue; }
				
				// Get Variables
				SharedVariable[] Variables = List[i].GetComponents<SharedVariable>();
				
				bool Present = false;
				if(Variables != null && ActiveMode != null && Renderer != null)
				{
					// Only the first variable whose name equals the mode's name counts. Every
					// material slot gets the variable material, shadows are turned off, and the
					// earlier receiveShadows value is recorded.
					foreach(SharedVariable Variable in Variables)
					{
						if(Variable.Name == ActiveMode.Name)
						{
							if(Variable.Visible)
							{
								// Ok ready to visualise,
								Material[] M = new Material[Renderer.materials.Length];
								for(var j = 0 ; j < Renderer.materials.Length ; j ++)
								{
									M[j] = Mat;
								}
								
								GetRegion(Renderer.transform);
								Renderer.materials = M;
								Present = true;
								ToUpdate.Add( new UpdateInfo( Renderer , Variable ) );
								ToUpdate[ToUpdate.Count-1].HadShadows = Renderer.receiveShadows;
								ToUpdate[ToUpdate.Count-1].HadCollider = true;
								Renderer.receiveShadows = false;
								Renderer.castShadows = false;
								ActiveVariables = true;
								
								break;
							}
							else
							{
								Debug.Log("Visualisation is currently disabled");
								break;
							}
						}
					}
				}
				else if(Variables != null && Renderer != null)
				{
					// Shadows come back on for objects that were not tracked before, or that were
					// tracked and had shadows; objects that were tracked without shadows are left
					// as they are.
					bool Found = false;
					foreach(UpdateInfo UI in Previous)
					{
						foreach(SharedVariable Variable in Variables)
						{
							if(Variable == UI.V)
							{
								Found = true;
								if(UI.HadShadows)
								{
									Renderer.receiveShadows = true;
									Renderer.castShadows = true;
								}
								break;
							}
						}
					}
					if(!Found)
					{
						Renderer.receiveShadows = true;
						Renderer.castShadows = true;
					}
				}
				
				// Get modes and offsets
				DisplayMode[] da = List[i].GetComponents<DisplayMode>();
				// Objects without DisplayMode components are not changed any further.
				if(da == null  || da.Length == 0)
				{
					continue;
				}
				
				DisplayMode D = null;
				
				bool Standard = false;
				
				// Without a mode, the first tagged object that has a DisplayMode reactivates every
				// inactive region and empties Regions, so the objects after it find nothing to do.
				// The indicator is shown again if it was visible before.
				if(ModeName == "" || ModeName == "None")
				{
					if(OldIndicatorState)
					{
						IndicatorVis.On();
					}
					Standard = true;
					foreach(RegionInfo R in Regions)
					{
						if(R.Region.active == false)
							Activate(R.Region.gameObject,true);
					}
						
					Regions.Clear();
					
					OldIndicatorState =false;
				}
				else
				{
					// The indicator is hidden during a mode, and its earlier visibility is
					// remembered.
					if(IndicatorVis.IsVisible())
					{
						OldIndicatorState = IndicatorVis.IsVisible();
						IndicatorVis.Off();
					}
					
					// An enabled entry whose name equals the mode wins and stops the search;
					// otherwise the last "*" entry seen is used as a fallback. Only an exact match
					// registers a region.
					foreach(DisplayMode M in da)
					{
						if(M.Name == "*")
							D = M;
						
						if(M.Name == ModeName && M.enabled)
						{
							D = M;
							GetRegion(List[i].transform);
							break;
						}	
					}
					
					// In a mode, objects with neither a match nor a "*" entry are left untouched.
					if(D == null)
					{
						continue;
					}
				}
				
				if(D == null)
				{
					// Without a mode, the object's first DisplayMode drives the restore.
					Standard = true;
					D = da[0];
				}
				
				if(Standard)
				{
					if(Renderer != null)
					{
						Renderer.receiveShadows = true;
						if(D.Visible == DisplayMode.Visibility.alternateonly)
						{
							Renderer.enabled = false;
						}
						if(D.Visible == DisplayMode.Visibility.normalonly)
						{
							Renderer.enabled = true;
						}
						// The normal materials are put back only when a mode material is set.
						if(D.Mat != null)
							Renderer.materials = D.Normal;
						if(D.Visible == DisplayMode.Visibility.normalonly)
						{
							// Enable behaviours 
							if(D.Visible == DisplayMode.Visibility.alternateonly)
							{
								Renderer.enabled = true;
							}
							foreach(MonoBehaviour N in D.ActiveBehaviours)
							{
								N.enabled = true;
							}
						}
						else
						{
							// Disable behaviours
							if(D.Visible == DisplayMode.Visibility.alternateonly)
							{
								Renderer.enabled = false;
							}
							foreach(MonoBehaviour N in D.ActiveBehaviours)
							{
								N.enabled = false;
							}
						}
					}
					// Leaving a mode also turns off a glow effect on the main camera, if there is
					// one.
					if(GlowOnEffect)
					{
						GlowEffect GG = Camera.main.GetComponent<GlowEffect>();
						if(GG != null)
							GG.enabled = false;
					}
				}
				else
				{
					if(Renderer != null)
					{
						if(D.Mat != null)
						{
							// Every slot of the renderer gets the mode material, and _Flare is set
							// on that one shared material.
							Material[] QM = new Material[Renderer.materials.Length];
							for(var j = 0 ; j < Renderer.materials.Length ; j ++)
							{
								QM[j] = D.Mat;
							}
							D.Mat.SetFloat("_Flare",1);
							Renderer.materials = QM;
						}
						
						Renderer.receiveShadows = D.ShowShadows;
						
						if(D.Visible ==  DisplayMode.Visibility.normalonly)
						{
							Renderer.enabled = false;
							foreach(MonoBehaviour N in D.ActiveBehaviours)
							{
								N.enabled = false;
							}
						}
						else
						{
							Renderer.enabled = true;
							foreach(MonoBehaviour N in D.ActiveBehaviours)
							{
								N.enabled = true;
							}
						}
						
						// Enabled heat maps on the object are tracked, one entry each, against the
						// object's renderer.
						HeatMap[] HM = List[i].GetComponents<HeatMap>();
						for(int HI = 0 ; HI < HM.Length ; HI ++)
						{
							if(HM[HI].enabled)
							{
								UpdateInfo US = new UpdateInfo(Renderer ,HM[HI]);
								ToUpdate.Add(US);
							}
						}
					}
				}
			}
			
			// The range is reset to the -1 sentinel so that the next Update snaps it to the new
			// extremes.
			if(ActiveMode != null)
			{
				ViewMinimum = -1;
				ViewMaximum = -1;
				LowPoint = -1;
				HighPoint = -1;
				DisplayLogo =true;
			}
			else
				DisplayLogo = false;
			
			InTransition = false;
			// Reversing the timer fades the flare back out; it is dropped when it reaches low.
			FlareTiming.Reverse();
		}
	}
	
	public void RefreshVisible()
	{
		// Any value that differs from ModeName makes the next Update treat the mode as changed, so
		// the flare runs and the mode is applied again.
		OldModeName = "ArgleFargle";
	}
	
	/// <summary>
	/// Holds a renderer's materials as read when the backup was taken.
	/// </summary>
	class OtherObject
	{
		public OtherObject(GameObject G , MeshRenderer R)
		{
			GO=G;
			Original = R.materials;
		}
		public GameObject GO;
		public Material[] Original;
	}
	
	/// <summary>
	/// A backup is taken only when BackupNeeded is set; otherwise the earlier backup is kept, so
	/// switching between modes does not overwrite the originals. Every mesh-rendered object then
	/// gets M in all of its slots, and the flag is cleared.
	/// </summary>
	public void SetOthers( Material M )
	{
		// Backup
		if(BackupNeeded)
		{
			if(OtherObjects == null)
			{
				OtherObjects = new List<OtherObject>();
			}
			else
			{
				OtherObjects.Clear();
			}
		}
		
		GameObject[] All = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
		foreach(GameObject A in All)
		{
			if(A == Camera.main)
				continue; // Skip the camera
				
			MeshRenderer R = A.GetComponent<MeshRenderer>();
			if(R != null)
			{
				// Store
				if(BackupNeeded)
				{
					OtherObjects.Add(new OtherObject(A , R));
				}
				// And set
				Material[] QM = new Material[R.materials.Length];
				for(var j = 0 ; j < R.materials.Length ; j ++)
				{
					QM[j] = M;
				}
				R.materials = QM;
			}
		}
		BackupNeeded = false;
	}
	
	// Used to increase the transparency on other surfaces 
	public void BumpAlpha( float Alpha )
	{
		// Sets a mid-grey tint with the given alpha on every material of the backed-up objects.
		Color C = new Color(0.5f,0.5f,0.5f,Alpha);
		foreach(OtherObject O in OtherObjects)
		{
			for(int i = 0 ; i < O.GO.renderer.materials.Length ;i ++)
			{
				O.GO.renderer.materials[i].SetColor("_TintColor",C);
			}
		}
	}
	
	public void ResetOthers()
	{
		// Failures for single objects, such as destroyed ones, are ignored so that the rest still
		// get restored. The emptied list later tells SetEverything that a new backup is needed.
		foreach(OtherObject O in OtherObjects)
		{
			try{
				MeshRenderer R = O.GO.GetComponent<MeshRenderer>();
				R.materials = O.Original;
			} catch {}
		}
		OtherObjects.Clear();
	}
	
	/// <summary>
	/// Recurses through all children before setting the object itself.
	/// </summary>
	public void Activate( GameObject GO, bool Act)
	{
		for(int i = 0 ; i < GO.transform.GetChildCount() ; i ++)
		{
			Activate( GO.transform.GetChild(i).gameObject , Act);
		}
		GO.active = Act;
	}
	
	/// <summary>
	/// Set at the flare peak when at least one variable matched the mode.
	/// </summary>
	private bool ActiveVariables = false;
	
	private bool InTransition = false;
	
	private bool GeometryHidden = false;
	
	/// <summary>
	/// Read and cleared by SetOthers, and set by mode changes made while no mode is active.
	/// </summary>
	private bool BackupNeeded = true;
	
	/// <summary>
	/// The indicator's visibility from before the mode was entered.
	/// </summary>
	private bool OldIndicatorState;
}
