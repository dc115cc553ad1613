/*
 * Runs an inspection popup anchored to a world object, with an Identity name and description,
 * SharedVariable values, interaction buttons and an optional submenu. It also draws a list of
 * pinned SharedVariables. In view mode, a forward ray from this transform picks the Target and E
 * opens the popup. In click mode, a short mouse click on a collider under the cursor opens it, and
 * Update resets everything whenever the Mouse flag ends false. While a popup is open the component
 * is registered with Escapable, so Escaped or EndInteraction closes it. LateUpdate passes the
 * popup rectangles laid out by OnGUI to CameraAndMovement.Blockout. The static helpers reach the
 * single instance on the main camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class IndustrialUI : MonoBehaviour, EscapableAction
{
	/// <summary>
	/// view uses a forward ray, a crosshair and the E key; click uses mouse clicks on colliders
	/// under the cursor.
	/// </summary>
	public enum UsageMode
	{
		view, 
		click, 
	}
	
	public UsageMode Mode;
	
	/// <summary>
	/// Looks the name up through InteractionSystem.GetProp and pins it only if it is a
	/// SharedVariable, adding each variable at most once.
	/// </summary>
	static public void Pin(string S)
	{
		SharedVariable V = InteractionSystem.GetProp(S) as SharedVariable;
		if (V != null)
		{
			IndustrialUI ControlScript = Camera.main.GetComponent<IndustrialUI>(); 
			if (!ControlScript.Pinned.Contains(V))
			{
				ControlScript.Pinned.Add(V);
			}
		}
	}
	
	/// <summary>
	/// A null or empty name clears every pin; otherwise only the named SharedVariable is removed,
	/// if it is pinned.
	/// </summary>
	static public void Unpin(string S)
	{
		IndustrialUI ControlScript = Camera.main.GetComponent<IndustrialUI>(); 
		if (S == null || S == string.Empty)
		{
			ControlScript.Pinned.Clear();
		}
		else
		{
			SharedVariable V = InteractionSystem.GetProp(S) as SharedVariable;
			if (V != null && ControlScript.Pinned.Contains(V))
			{
				ControlScript.Pinned.Remove(V); 
			}
		}
	}
	
	/// <summary>
	/// Lets other code open the popup on G without a click, through the IndustrialUI on the main
	/// camera.
	/// </summary>
	static public void Interact(GameObject G)
	{
		IndustrialUI ControlScript = Camera.main.GetComponent<IndustrialUI>();
		ControlScript.InteractWith(G); 
	}
	
	void Start()
	{
		// Both fades take half a second; Tmr drives the popup and OptionFade drives the option
		// buttons.
		Tmr = new LinearTimer(0.5f);
		OptionFade = new LinearTimer(0.5f);
		
		Cam = Camera.main.GetComponent<CameraAndMovement>();


        if (Screen.dpi > 150)
        {
            // On high-density screens the popup is drawn scaled by 1.25 through GUI.matrix, and
            // LateUpdate scales its rectangles by the same factor.
            ZoomLevel = 1.25f;
        }
    }
	
    public LayerMask ColliderLayer;

    public Texture2D Black;
    public Texture2D Crosshair;
    public Texture2D ActiveCrosshair; 
    public Texture2D Pointer;

    public GUISkin Skin;
	public GUISkin HighResSkin;

	CameraAndMovement Cam; 
	/// <summary>
	/// This field is not read or written anywhere shown.
	/// </summary>
	float OriginalHeight; 
	
	LinearTimer MouseHover; 
	
    public float Distance = 10f;
    public float ZoomLevel = 1f; 

    GameObject Target = null;
    Interactor Int;

    bool Interacting = false;

    Identity Ident; 
    Identity OldIdent;
    
    /// <summary>
    /// SharedVariables drawn as the stacked list in OnGUI; changed through Pin, Unpin and the U
    /// key.
    /// </summary>
    List<SharedVariable> Pinned = new List<SharedVariable>(); 

	LinearTimer Tmr;
	
	LinearTimer OptionFade; 
	
	float Timing = -1; 
	
	DisplayModeBase DMB; 
	
	/// <summary>
	/// Properties keeps every SharedVariable on the Target; HoverProperties is the same array, or
	/// null when it is empty, so OnGUI can skip the property rows with one null check.
	/// </summary>
	SharedVariable[] Properties; 
	SharedVariable[] HoverProperties; 
	
	bool Activate = false; 
	/// <summary>
	/// World point the open popup follows: the object's position for InteractWith and view mode, or
	/// the ray hit point in click mode.
	/// </summary>
	private Vector3 LockPosition = new Vector3(0,0,0);

    /// <summary>
    /// Index of the interaction whose submenu is shown, or -1 for none; PopupY is the vertical
    /// centre of that row, where the submenu's top edge is placed.
    /// </summary>
    int ActiveInteraction = -1; 
    float PopupY; 

    Quaternion OriginRot; 
    Quaternion DestinationRot; 

    Rect PopupRect;
    Rect SubMenuRect; 

    /// <summary>
    /// Cursor position at mouse-down, compared with the position at mouse-up to tell a click from a
    /// drag.
    /// </summary>
    Vector3 InitialClickPoint; 

    public void InteractWith(GameObject G)
    {
        Target = G; 

        Int = new Interactor(Target); 
        LockPosition = G.transform.position; 

        Ident = Target.GetComponent<Identity>();

        // Without an Identity the popup has no text to show, so Int is dropped and OnGUI draws
        // nothing for this target.
        if (Ident == null)
        {
            Int = null;
            Ident = null;
        }
        else
        {
            OldIdent = Ident;
        }

        // Registers with Escapable only on the first open, so reopening while a popup is already
        // shown does not register twice.
        if (!Interacting) Escapable.AddEscapable(this);
        Interacting = true;

        Properties = Target.GetComponents<SharedVariable>();
        HoverProperties = Properties.Length == 0 ? null : Properties;

        // Tmr is made here if it does not exist yet, because InteractWith can run before Start.
        if(Tmr == null)
        {
            Tmr = new LinearTimer(0.5f); 
            Tmr.Start(); 
        }
        Tmr.Upwards();

        OptionFade.Upwards();

        if(MouseHover != null)
        {
            MouseHover.Downwards(); 
        }      

        // Computes a look-at rotation with roll removed and turns the camera to it.
        OriginRot = Camera.main.transform.rotation;
        Camera.main.transform.LookAt(Target.transform, Camera.main.transform.up); 
        DestinationRot = Camera.main.transform.rotation;
        Vector3 Eu = DestinationRot.eulerAngles;
        Vector3 Roll = new Vector3(Eu.x, Eu.y, 0);
        DestinationRot = Quaternion.Euler(Roll);
        Camera.main.transform.rotation = DestinationRot; 
        // Tare is called only after the rolled-back rotation has been applied.
        Camera.main.GetComponent<CameraAndMovement>().Tare();

    }


    void OnGUI()
    {
    	if(Skin != null)
    		GUI.skin = Skin; 
    	
    	bool Lockout = false; 

		if(Mode == UsageMode.view)
		{

			if (Int != null)
			{

                // When another UI is active, Lockout stays true and no crosshair is drawn; when
                // the target offers an interaction, the larger active crosshair replaces the plain
                // one.
                if (!CameraAndMovement.isUIActive())
                {
                    Int.GetInteractions(Target);
                    if (Int.Interactions.Count >= 1)
                    {
                        GUI.DrawTexture(new Rect(Screen.width / 2 - 20, Screen.height / 2 - 20, 40, 40), ActiveCrosshair);
                        Lockout = true; 
                    }

                }
                else
                {
                    Lockout = true; 
                }

			}

            if (!Lockout)
            {
                GUI.DrawTexture(new Rect(Screen.width / 2 - 15, Screen.height / 2 - 15, 30, 30), Crosshair);
            }

		}
		if (MouseHover != null || Interacting)
		{


            if (Ident != null)
			{
				Vector3 Screenpos = Input.mousePosition;
				
				if (Interacting)
				{
					// While interacting, the popup is pinned to LockPosition's screen projection
					// instead of following the cursor.
					Screenpos = Camera.main.WorldToScreenPoint(LockPosition); 
				}
				
				GUIStyle TagStyle = GUI.skin.GetStyle("PopupLabel");
				GUIStyle ButtonStyle = GUI.skin.GetStyle("BubbleButton");
				
				Vector2 Tag = GUI.skin.GetStyle("PopupTag").CalcSize(new GUIContent(OldIdent.Name)); 
				Vector2 D = TagStyle.CalcSize(new GUIContent(OldIdent.Description)); 

				float Width = Mathf.Max(Tag.x, D.x); 
				
				float Height = 60;
				
				if (HoverProperties != null)
				{
					// Example of the height: 2 properties and 3 interactions with a 20-pixel
					// button height give 60 + 24 + (3+1)*20 + 10 = 174.
					Height += HoverProperties.Length * 12; 
					for(int i = 0; i < HoverProperties.Length; i ++)
					{
						float PropWidth = TagStyle.CalcSize(new GUIContent(HoverProperties[i].Name + " = " + HoverProperties[i].AsString())).x; 
						if (PropWidth > Width)
							Width = PropWidth; 
					}
				}
				
				if (Interacting)
				{
					Height += (Int.Interactions.Count + 1) * ButtonStyle.fixedHeight; 
					Height += 10; 
				}
				
				
				GUI.color = new Color(1f,1f,1f,0.85f);
				
				// A negative z means LockPosition is behind the camera; returning leaves OnGUI
				// entirely, so the pinned list is not drawn that frame either.
				if(Screenpos.z < 0)
				{
					return; 
				}
				
				// Input and WorldToScreenPoint measure y from the bottom and GUI measures it from
				// the top, so y is flipped.
				Screenpos = new Vector3(Screenpos.x, Screen.height-Screenpos.y, 0); 
                
                if(ZoomLevel != 1)
                {
                    GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(ZoomLevel, ZoomLevel, ZoomLevel));
                    Matrix4x4 mat = GUI.matrix;
                    // Scaling the position by the inverse matrix makes it land back on the same
                    // screen pixel once GUI.matrix scales it; at 1.25, (500,400) becomes (400,320)
                    // and draws at (500,400).
                    Screenpos = mat.inverse.MultiplyVector(Screenpos); 
                }
				
				if(MouseHover != null)
				{
					if(Interacting)
					{
						GUI.color = new Color(1f,1f,1f,Mathf.Lerp(0.5f, 0.85f, 1-MouseHover.Percentage));
					}
					else
					{
						GUI.color = new Color(1f,1f,1f,MouseHover.Percentage * 0.5f);
					}
				}
		
				PopupRect = new Rect(Screenpos.x,  Screenpos.y, Width + 24, Height);
				GUI.Box(PopupRect, "", GUI.skin.GetStyle("Popup"));
                GUI.Label(new Rect(Screenpos.x + 12, Screenpos.y + 10, Tag.x + 20, 30), OldIdent.Name, GUI.skin.GetStyle("PopupTag"));				
				GUI.Label(new Rect(Screenpos.x + 12, Screenpos.y + 25, D.x + 20, 30), OldIdent.Description, TagStyle);
				
				// Rows are laid out downward from the popup's top: the name at +10, the
				// description at +25, then properties from +55 in 12-pixel steps, and the
				// interaction buttons after a further 10-pixel gap.
				float passageHeight = 55; 
				
				if(HoverProperties != null)
				{
					if(MouseHover != null)
					{
						if(Interacting)
						{
							GUI.color = new Color(1f,0.5f,0.5f,Mathf.Lerp(0.6f, 0.85f, 1-MouseHover.Percentage));
						}
						else
						{
							GUI.color = new Color(1f,0.5f,0.5f,MouseHover.Percentage * 0.6f);
						}
					}
					else
					{
						GUI.color = new Color(1f,0.5f,0.5f,0.85f);
					}
					
					for(int i = 0; i < HoverProperties.Length; i ++)
					{
						if(GUI.Button(new Rect(Screenpos.x + 12, Screenpos.y + passageHeight, Width + 20, 15), HoverProperties[i].Name + " = " + HoverProperties[i].AsString(), TagStyle))
						{
							
						}
						passageHeight += 12; 
					}
				}
				
				if(Interacting)
				{
					passageHeight += 10; 
					if(MouseHover != null)
					{
						if(Interacting)
						{
							GUI.color = new Color(1f,1f,1f,Mathf.Lerp(0.6f, 0.85f, 1-MouseHover.Percentage));
						}
						else
						{
							GUI.color = new Color(1f,1f,1f,MouseHover.Percentage * 0.6f);
						}
					}
					else
					{
						GUI.color = new Color(1f,1f,1f,0.85f);
					}
					
					for(int i = 0; i < Int.Interactions.Count; i ++)
					{
                        if(i == ActiveInteraction)
                        {
                            // Recorded before the button draws, so the submenu below lines up with
                            // the centre of the active row.
                            PopupY = Screenpos.y + passageHeight + ButtonStyle.fixedHeight / 2;
                        }
                        

						if(GUI.Button(new Rect(Screenpos.x + 5, Screenpos.y + passageHeight, Width + 20, ButtonStyle.fixedHeight), Int.Interactions[i], ButtonStyle))
						{
                            Int.Interact(Int.Interactions[i]);

                            // An interaction that leaves Subs empty ends the popup; otherwise its
                            // row becomes active and its submenu opens.
                            if (Int.Subs.Count == 0)
                            {
                                ActiveInteraction = -1; 
                                EndInteraction();
                            }
                            else
                            {
                                ActiveInteraction = i; 
                            }
						}
						
						passageHeight += ButtonStyle.fixedHeight; 
					}
					
					if(GUI.Button(new Rect(Screenpos.x + 5, Screenpos.y + passageHeight, Width + 20, ButtonStyle.fixedHeight), "Cancel / Close", ButtonStyle))
					{
                        ActiveInteraction = -1; 
						EndInteraction(); 				
					}

                    if (Int.Subs.Count > 0)
                    {
                        // The submenu opens to the right, overlapping the popup by 25 pixels; if
                        // that would pass the right screen edge, it opens to the left instead.
                        Rect SubRect = new Rect(PopupRect.x + PopupRect.width - 25, PopupY, PopupRect.width, (Int.Subs.Count + 1) * ButtonStyle.fixedHeight);
                        if (SubRect.x + SubRect.width > Screen.width)
                        {
                            SubRect = new Rect(PopupRect.x - PopupRect.width + 25, PopupY, PopupRect.width, (Int.Subs.Count + 1) * ButtonStyle.fixedHeight);
                        }
                        // Saved for LateUpdate, which passes it on to the camera's blockout.
                        SubMenuRect = SubRect; 
                        GUI.Box(SubRect, "", GUI.skin.GetStyle("Popup"));

                        float render = SubRect.y + ButtonStyle.fixedHeight / 2;
                        for (int i = 0; i < Int.Subs.Count; i ++)
                        {
                            if (GUI.Button(new Rect(SubRect.x + 4, render, SubRect.width - 4, ButtonStyle.fixedHeight), Int.Subs[i].Name, ButtonStyle))
                            {
                                // Selects the sub-item and then reruns the active interaction so
                                // it can act on that choice; the popup ends if no submenu items
                                // are left afterwards.
                                Int.ActiveSubItem = i; 
                                Int.Interact(Int.Interactions[ActiveInteraction]);

                                if(Int.Subs.Count == 0)
                                {
                                    EndInteraction(); 
                                }
                            }
                            render += ButtonStyle.fixedHeight; 
                        }
                    }

                    

				}
				
				GUI.color = Color.white; 
			}
		}

        if(Pinned.Count > 0)
        {
            // Every pinned box shares one size: the widest and tallest text, but at least 100 by
            // 10.
            Vector2 Border = new Vector2(100, 10);

            if(DMB == null)
            {
                DMB = Camera.main.GetComponent<DisplayModeBase>(); 
            }

            for (int i = 0; i < Pinned.Count; i++)
            {
                string PinText = Pinned[i].gameObject.name + " " + Pinned[i].Name + " - " + Pinned[i].AsString();
                Vector2 S = GUI.skin.box.CalcSize(new GUIContent(PinText));

                if (S.y > Border.y)
                {
                    Border = new Vector2(Border.x, S.y);
                }

                if (S.x > Border.x)
                {
                    Border = new Vector2(S.x, Border.y);
                }
            }

            // Boxes stack upward from the bottom; with a 600-pixel screen and Border.y of 20, the
            // first sits at 550 and the next at 515, each 25 pixels higher when DMB is active.
            float PinnedBox = Screen.height - (30 + Border.y);

            if (DMB.Active)
            {
                PinnedBox -= 25; 
            }

            GUI.color = new Color(1, 1, 1, 0.75f);

            for(int i = 0; i < Pinned.Count; i++)
            {
                string disp = Pinned[i].gameObject.name + " " + Pinned[i].Name + " - " + Pinned[i].AsString();
                if(DMB != null && DMB.Active)
                    GUI.Box(new Rect(10, PinnedBox, Border.x + 10, Border.y + 10), disp);
                else
                    GUI.Box(new Rect(20, PinnedBox, Border.x + 10, Border.y + 10), disp);
                PinnedBox -= Border.y + 15; 
            }
            GUI.color = Color.white;
        }

    }

	void EndInteraction()
	{
        Interacting = false; 
        Escapable.RemoveEscapable(this);
		OptionFade.Downwards(); 
		// Taps is only cleared here; nothing shown adds to it.
		Taps.Clear(); 
		
		// In view mode the Target is kept, so the object under the crosshair stays selected after
		// the popup closes.
		if(Mode == UsageMode.click)
		{
			Target = null; 
			Tmr.Downwards(); 
		}
	}

    List<int> Taps = new List<int>(); 

    void Update()
	{
		// Both timers are advanced here each frame, since they are not updated anywhere else.
		Tmr.Update(); 
		OptionFade.Update(); 
		
		if(MouseHover != null)
		{
			MouseHover.Update(); 
			// Once its fade-out reaches the low state, MouseHover is dropped, which ends the hover
			// popup in OnGUI.
			if(MouseHover.State == Timer.TimerState.low)
			{
				MouseHover = null; 
			}
		}
		
		if(Pinned.Count > 0 && Input.GetKeyDown(KeyCode.U))
		{
			Pinned.Clear(); 
		}
		
		// Mouse means "keep the current target and popup"; if it is still false at the end of
		// Update, everything is cleared.
		bool Mouse = Mode == UsageMode.view; 


        if (Mode == UsageMode.view)
        {
            RaycastHit Hit = new RaycastHit();

            if (Physics.Raycast(transform.position, transform.forward, out Hit, Distance, ColliderLayer))
            {
                if (Hit.transform.gameObject != Target)
                {
                    Target = Hit.transform.gameObject;

                    Int = new Interactor(Target);

                    // An object with no interactions is still shown when it has an Identity, as
                    // information only.
                    if (Int.Interactions.Count == 0)
                    {
                        Ident = Target.GetComponent<Identity>();
                        if (Ident == null)
                        {
                            Int = null;
                            Target = null;
                            Ident = null;
                            Tmr.Downwards();

                        }
                        else
                        {
                            OldIdent = Ident;
                            Tmr.Upwards();
                        }

                    }
                    else if (Target != null)
                    {
                        Ident = Target.GetComponent<Identity>();
                        if (Ident != null)
                        {
                            OldIdent = Ident;
                            Tmr.Upwards();
                        }
                        else
                        {
                            Tmr.Downwards();
                        }
                    }
                }

                if (Input.GetKeyDown(KeyCode.E) && Ident != null && Target != null)
                {
                    if (!CameraAndMovement.isUIActive())
                    {
                        if (!Interacting) Escapable.AddEscapable(this);
                        Interacting = true;
                        // View-mode popups anchor to the Identity object's position rather than to
                        // the ray hit point.
                        LockPosition = Ident.transform.position;

                        Properties = Target.GetComponents<SharedVariable>();
                        HoverProperties = Properties.Length == 0 ? null : Properties;
                        OptionFade.Upwards();
                    }
                }
            }
            else if (!Interacting)
            {
                Mouse = false;
            }
        }
        else
        {
            // Click-mode raycasts run only when Cam.CheckBlockout accepts the cursor position,
            // which depends on the rectangles LateUpdate passes to Blockout.
            if(Cam.CheckBlockout(Input.mousePosition))
            {   
                RaycastHit Hit = new RaycastHit();

                Ray R = Camera.main.ScreenPointToRay(Input.mousePosition); 

                if (Physics.Raycast(R, out Hit, Distance * 4, ColliderLayer))
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        InitialClickPoint = Input.mousePosition;
                    }

                    if(Input.GetMouseButtonUp(0))
                    {
                        float DeadZone = 2;
                        // The drag threshold is a tenth of the screen density, so 160 dpi allows
                        // 16 pixels; at 10 dpi or less it falls back to 2 pixels.
                        if (Screen.dpi > 10)
                        {
                            DeadZone = Screen.dpi / 10;
                        }



                        if ((InitialClickPoint - Input.mousePosition).magnitude < DeadZone)
                        {
                            Target = Hit.transform.gameObject;

                            Int = new Interactor(Target);

                            HoverProperties = Hit.transform.gameObject.GetComponents<SharedVariable>();
                            if (HoverProperties != null && HoverProperties.Length == 0) HoverProperties = null;
                            Ident = Target.GetComponent<Identity>();

                            if (Ident == null)
                            {
                                Int = null;
                                Ident = null;
                            }
                            else
                            {
                                OldIdent = Ident;
                            }

                            if (!Interacting) Escapable.AddEscapable(this);
                            Interacting = true;

                            LockPosition = Hit.point;

                            Properties = Target.GetComponents<SharedVariable>();

                            if (Tmr == null)
                            {
                                Tmr = new LinearTimer(0.5f);
                                Tmr.Start();
                            }
                            
                            Tmr.Upwards();

                            OptionFade.Upwards();

                            if (MouseHover != null)
                            {
                                MouseHover.Downwards();
                            }

                            OriginRot = Camera.main.transform.rotation;
                            Camera.main.transform.LookAt(Target.transform, Camera.main.transform.up);
                            DestinationRot = Camera.main.transform.rotation;
                            Vector3 Eu = DestinationRot.eulerAngles;
                            Vector3 Roll = new Vector3(Eu.x, Eu.y, 0);
                            DestinationRot = Quaternion.Euler(Roll);
                            // The look rotation is worked out into DestinationRot, but the camera
                            // is put back to OriginRot, so a click does not turn the view the way
                            // InteractWith does.
                            Camera.main.transform.rotation = OriginRot;

                            // Returning skips the reset below and the MouseHover fade, so the new
                            // popup survives this frame.
                            return;
                        }
                    }
                    else
                    {
                        // Reached on every frame where the ray hits something but the button is
                        // not released, which keeps the current state untouched until mouse-up.
                        return; 
                    }
                }
                else
                {
                    if(Interacting)
                    {
                        Mouse = true; 
                    }
                }
                
                // A released click that moved farther than the dead zone falls through to here and
                // keeps any existing target.
                if(Target != null)
                {
                    Mouse = true; 
                }
            }
            else if(!Interacting)
            {
                Target = null;
                if(MouseHover != null)
                    MouseHover.Downwards();
                Tmr.Downwards(); 
            }
            else
            {
                Mouse = true; 
            }
        }



        // Clears the target, popup and fades whenever neither mode found a reason to keep them
        // this frame.
        if(!Mouse)
        {
            if (Interacting)
            {
                Interacting = false;
                Escapable.RemoveEscapable(this);
            }
            Target = null;

            Int = null;
            Ident = null;
            Tmr.Downwards();
            OptionFade.Downwards();
        }

        if(MouseHover != null)
        {
            MouseHover.Downwards(); 
        }

    }
	
	/// <summary>
	/// Called through EscapableAction; it resets only an open popup and clears the same state as
	/// the !Mouse path in Update.
	/// </summary>
	public void Escaped()
	{
		if(Interacting)
		{
			Interacting = false; 
			Escapable.RemoveEscapable(this);
			
			Target = null; 
			Ident = null; 
			Int = null; 
			Tmr.Downwards(); 
			OptionFade.Downwards(); 
		}
	}
	
	void LateUpdate()
	{
		if(Interacting)
		{
			// Converts the GUI rectangle, which is top-left based and scaled by ZoomLevel, to a
			// bottom-left screen rectangle; at zoom 1 and a screen height of 600, (100,50,200,150)
			// becomes y = 600-50-150 = 400.
			Rect R = new Rect(PopupRect.x * ZoomLevel, Screen.height - PopupRect.y * ZoomLevel - (PopupRect.height * ZoomLevel), PopupRect.width * ZoomLevel, PopupRect.height * ZoomLevel); 
			// LateUpdate runs before OnGUI, so the rectangles passed here are the ones laid out in
			// the previous frame.
			Cam.Blockout(R);

            if(Int != null && Int.Subs.Count != 0)
            {
                R = new Rect(SubMenuRect.x * ZoomLevel, Screen.height - SubMenuRect.y * ZoomLevel - (SubMenuRect.height * ZoomLevel), SubMenuRect.width * ZoomLevel, SubMenuRect.height * ZoomLevel);
                Cam.Blockout(R);
            }
		}
	}

}
