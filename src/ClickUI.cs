/*
 * Shows and runs a target's interactions on touch taps and on a forward look ray. Each frame,
 * Update finds a Target, either by raycasting from the main camera through a finished tap or by
 * casting forward from this object, and wraps the Target in an Interactor. A target with one
 * interaction runs at once, either on the tap or when E is pressed. A target with several opens a
 * side menu, sets Interacting and locks camera control. OnGUI reads the shared Target, Int and
 * Interacting fields to draw a centred prompt and the menu, and unlocks control when a menu button
 * is pressed.
 */
using UnityEngine; 
using System.Collections.Generic; 

public class ClickUI : MonoBehaviour
{

	public LayerMask ColliderLayer; 
	public Texture2D Black; 
	public GUISkin Skin; 
	public GUISkin HighResSkin;

    /// <summary>
    /// Reach of the forward look ray; the tap ray in Update reaches twice as far.
    /// </summary>
    public float Distance = 10f; 
    
    /// <summary>
    /// Target and Int are shared by the tap path, the look path and OnGUI; Int is set back to null
    /// whenever the current object offers nothing to do.
    /// </summary>
    GameObject Target = null; 
	Interactor Int; 
	
	/// <summary>
	/// True while the side menu is open; Update ignores all input then, and only a menu button in
	/// OnGUI clears it again.
	/// </summary>
	bool Interacting = false; 
	bool Activate = false; 
	
	/// <summary>
	/// Time.time when the menu opened, used to fade it in; -1 means no fade is running and the menu
	/// draws fully opaque.
	/// </summary>
	float Timing = -1;

    void Start()
    {

    }

    /// <summary>
    /// Finger ids that began and have not moved or been cancelled, so an Ended touch whose id is
    /// still here counts as a tap.
    /// </summary>
    List<int> Taps = new List<int>();

    void OnGUI()
    {
        if(Skin != null)
            GUI.skin = Skin;
        // On high-density screens this replaces Skin, even when Skin is set.
        if (Screen.dpi > 150)
            GUI.skin = HighResSkin;
        
        if (Int != null)
        {
            Int.GetInteractions(Target);
            GUIStyle BigLabel = GUI.skin.label;
            BigLabel.alignment = TextAnchor.MiddleCenter;
            // The else branch also covers zero interactions, showing "Use" with the
            // InteractionNamer name when one is present, or else the object name.
            if(Int.Interactions.Count == 1)
            {
                GUI.Label(new Rect(0, Screen.height / 2 - 15, Screen.width, 30), Int.Interactions[0], BigLabel);
            }
            else
            {
				string TargetName = Target.name;
				
				InteractionNamer IN = Target.GetComponent<InteractionNamer>();
				if(IN != null)
				{
				    TargetName = IN.Name; 
				}
                GUI.Label(new Rect(0, Screen.height / 2 - 15, Screen.width, 30), "Use " + TargetName, BigLabel);
            }
        }

        if(Interacting)
        {
        	GUI.skin = Skin; 
			
			float AlphaVal = 1; 
			if (Timing != -1) 
			{
				// Alpha ramps from 0 to 1 over one second after opening; once it reaches 1, Timing
				// is reset so later frames skip the ramp.
				AlphaVal = Mathf.SmoothStep(0, 1, Time.time - Timing); 
				if(AlphaVal >= 1)
				{
					Timing = -1; 
				}
			}
		 
        	Rect PopupArea = new Rect(Screen.width/3*2, 0, Screen.width/3, Screen.height);
        	GUI.color = new Color(1f,1f,1f,0.2f * AlphaVal); 
        	GUI.DrawTexture(PopupArea, Black); 
			GUI.color = new Color(1f,1f,1f,1f * AlphaVal); 
			
			float Height = 0; 
			
			float SpaceHeight = 30;
			
			// Centres the stack of buttons plus Cancel, each 40 pixels with its gap; with a
			// 600-pixel screen and 3 interactions: (600 - 40*4)/2 = 220, so buttons sit at 220,
			// 260, 300 and Cancel at 340.
			Height = (Screen.height - (SpaceHeight+10)*(Int.Interactions.Count+1))/2;
			
			for(int i = 0; i < Int.Interactions.Count; i ++)
			{
				Rect R = new Rect(PopupArea.x + 10, Height, PopupArea.width - 20, SpaceHeight); 
				if(GUI.Button(R, Int.Interactions[i]))
				{
                	Int.Interact(Int.Interactions[i]);
                	Interacting = false; 
                	// Control was locked when the menu opened in Update, so every way out of the
                	// menu has to unlock it.
                	CameraAndMovement.UnlockControl(this.gameObject);
				}
				Height += SpaceHeight + 10; 
			}
			
			Rect Cancel = new Rect(PopupArea.x + 10, Height, PopupArea.width - 20, SpaceHeight); 
			if(GUI.Button(Cancel, "Cancel"))
			{
				Interacting = false; 
                CameraAndMovement.UnlockControl(this.gameObject);
			}
			
			GUI.color = Color.white; 
        }
    }

    void Update()
    {
        if(Interacting)
        {
        	return; 
        }

        List<Touch> SingleTaps = new List<Touch>();

        // Ended fingers are not removed from Taps, so this reset is what keeps the list's size
        // bounded.
        if(Taps.Count > 40)
        {
            Taps.Clear();
        }

        foreach (Touch T in Input.touches)
        {
            if (T.phase == TouchPhase.Began)
            {
                if(!Taps.Contains(T.fingerId))
                Taps.Add(T.fingerId);
            }

            if (T.phase == TouchPhase.Moved)
            {
                if (Taps.Contains(T.fingerId))
                    Taps.Remove(T.fingerId);
            }

            if (T.phase == TouchPhase.Canceled)
            {
                if (Taps.Contains(T.fingerId))
                    Taps.Remove(T.fingerId);
            }

            if (T.phase == TouchPhase.Ended)
            {
                if(Taps.Contains(T.fingerId))
                    SingleTaps.Add(T);
            }
        }

        foreach(Touch T in SingleTaps)
        {
            RaycastHit Hit;

            Ray R = Camera.main.ScreenPointToRay(T.position);

            // The first hit target with several interactions opens the menu and returns, skipping
            // any later taps and the forward look ray for this frame.
            if (Physics.Raycast(R, out Hit, Distance*2, ColliderLayer))
            {
                Target = Hit.transform.gameObject;

                Int = new Interactor(Target);

                if (Int.Interactions.Count == 0)
                {
                    Int = null;
                    Target = null; 
                }
                else if (Int.Interactions.Count == 1)
                {
                    Int.Interact(Int.Interactions[0]);
                    Int = null;
                    Target = null;
                }
                else if (Int.Interactions.Count > 1)
                {
                    Interacting = true;
                    Timing = Time.time; 
                    CameraAndMovement.LockControl(this.gameObject);
                    return; 
                }
            }


        }


        {
            RaycastHit Hit = new RaycastHit();

            // Builds a new Interactor only when the ray hits a different object, so holding the
            // view on one target keeps its Interactor.
            if (Physics.Raycast(transform.position, transform.forward, out Hit, Distance, ColliderLayer))
            {
                if (Hit.transform.gameObject != Target)
                {
                    Target = Hit.transform.gameObject;

                    Int = new Interactor(Target);

					if(Int.Interactions.Count == 0)
					{
						Int = null; 
						Target = null; 
					}
                }

                // E acts like a tap: one interaction runs immediately, while several open the
                // menu.
                if (Int != null && Input.GetKeyDown(KeyCode.E))
                {
                    if (Int.Interactions.Count == 1)
                    {
                        Int.Interact(Int.Interactions[0]);
                        Int = null;
                        Target = null;
                    }
                    else if (Int.Interactions.Count > 1)
                    {
                        Interacting = true; 
                        Timing = Time.time; 
                        CameraAndMovement.LockControl(this.gameObject);
                    }
                }

            }
            else
            {
            	if(Interacting)
            	{
            		Interacting = false; 
		            CameraAndMovement.UnlockControl(this.gameObject);
            	}
	            Target = null;

                Int = null; 
            }
        }
    }
}
