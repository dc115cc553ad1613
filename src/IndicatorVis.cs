using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Fades every object tagged Indicator in or out by scaling the alpha of its _MainColor,
/// deactivating the objects once fully hidden.
/// </summary>
public class IndicatorVis : MonoBehaviour {
    struct IndicatorBackup
    {
        public GameObject GO; // transform for indicator
        public float Amount; // original alpha in shader
    }

    public bool Visible;
    public KeyCode IndicatorToggle = KeyCode.RightShift;
    private bool LastVis = true;
    private GameObject[] OriginalList; // game object copy of original indicator list

    private List<IndicatorBackup> Backups;// list of where each indicator shader pointer is, and its original vis

    private LinearTimer Tmr;

    /// <summary>
    /// Found on the main camera, so it must be attached there for the static helpers to work.
    /// </summary>
    public static void Off()
    {
        IndicatorVis This = Camera.main.GetComponent<IndicatorVis>();

        This.Visible = false;
    }
    public static void On()
    {
        IndicatorVis This = Camera.main.GetComponent<IndicatorVis>();

        This.Visible = true;
    }
    public static bool IsVisible()
    {
        IndicatorVis This = Camera.main.GetComponent<IndicatorVis>();

        return This.Visible;
    }
	// Use this for initialization
	void Start ()
    {
        Backups = new List<IndicatorBackup>();
        Tmr = new LinearTimer(1.0f);
        OriginalList = GameObject.FindGameObjectsWithTag("Indicator");
		foreach (GameObject GO in OriginalList) // store original alphas for scanning
        {
            // Must run before SetActive, since the saved alphas are read from the materials as set
            // up at start.
            GetAlpha(GO);
        }
        foreach (GameObject GO in OriginalList) // set initial visibility
        {
            SetActive(GO, Visible);
        }
        LastVis = Visible;

	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(IndicatorToggle))
        {
            Visible = !Visible;
        }
        if (Visible != LastVis)
        {
            
            LastVis = Visible;
            if (Visible == false)
            {
                // Fading out starts from the full stored alpha and runs the timer down from 100
                // percent over half a second.
                SetAlphas(1.0f);
                Tmr = new LinearTimer(0.5f);
                Tmr.Percentage = 1.0f;
                Tmr.Reverse();
                Tmr.Downwards();
            }
            else
            {
                // Objects are reactivated at zero alpha before the fade in, so nothing flashes at
                // full strength.
                SetAlphas(0.0f);
                Tmr = new LinearTimer(0.5f);
                Tmr.Start();              
                foreach (GameObject GO in OriginalList) // set initial visibility
                {
                    SetActive(GO, true);
                }
            }
        }
        
        if (Tmr != null)
        {
            Tmr.Update();
            if (Tmr.State == Timer.TimerState.high)
            {
                SetAlphas(1.0f); // ensure we're at max val 
                Tmr = null;       
            }
            else
            {
                if (Tmr.State == Timer.TimerState.low)
                {
                    SetAlphas(0.0f); // ensure we're at min val                   
                    // Objects are only deactivated after the fade out ends, so they stay visible
                    // while fading.
                    foreach (GameObject GO in OriginalList) // set initial visibility
                    {
                        SetActive(GO, false);
                    }
                    Tmr = null;
                }
                else
                {
                    if (Tmr.State == Timer.TimerState.rising || Tmr.State == Timer.TimerState.falling)
                    {
                        SetAlphas(Tmr.Percentage);
                    }
                }
            }
        }
	}

    void SetAlphas(float Alph) // go down indicators and set their indicator alpha to multiple original alpha
    {
        // Each alpha is a fraction of the one saved at start, not an absolute, so original
        // transparency is kept.
        foreach (IndicatorBackup IB in Backups)
        {
            if (IB.GO.renderer.material.HasProperty("_MainColor"))
            {
                Color Col = IB.GO.renderer.material.GetColor("_MainColor");
                IB.GO.renderer.material.SetColor("_MainColor", new Color(Col.r, Col.g, Col.b, IB.Amount * Alph));
            }
        }
    }
    void GetAlpha(GameObject GO) // populate backup list with indicator Go and original alpha of the shader
    {
        if (GO.renderer != null)
        {
            if (GO.renderer.material.HasProperty("_MainColor"))
            {
                Color Col = GO.renderer.material.GetColor("_MainColor");
                IndicatorBackup Bk;
                Bk = new IndicatorBackup();
                Bk.GO = GO;
                Bk.Amount = Col.a;
                Backups.Add(Bk);
            }
        }
        // Children are walked too, so untagged child renderers under a tagged root are also faded.
        for (int Loop = 0; Loop < GO.transform.GetChildCount(); Loop++)
        {
            GetAlpha(GO.transform.GetChild(Loop).gameObject);
        }
    }
    void SetAlpha(GameObject GO, float Alph) // recurse down the tree from GO and set its indicator alphas to Alph
    {
        if (GO.renderer != null)
        {
            Color Col = GO.renderer.material.GetColor("_MainColor");
            GO.renderer.material.SetColor("_MainColor", new Color(Col.r, Col.g, Col.b, Alph));
        }
        for (int Loop = 0; Loop < GO.transform.GetChildCount(); Loop++)
        {
            SetAlpha(GO.transform.GetChild(Loop).gameObject, Alph);
        }       
    }

    void SetActive(GameObject GO, bool Act) // calls itself and sets active on all children of GO, then on GO itself
    {
        for (int Loop = 0; Loop < GO.transform.GetChildCount(); Loop++)
        {  SetActive(GO.transform.GetChild(Loop).gameObject,Act);
  
        }
        // Parent last, after all its children.
        GO.active = Act;
    }
}
