/*
 * Draws a bar at the bottom of the screen that fades in over a second. Once the bar has faded in,
 * the label "Core" fades in over a second and stays for four. Both fades are then reversed. The
 * timers are named entries in Timers, which Update advances each frame.
 */
using UnityEngine;
public class GUISystem : MonoBehaviour {
    public GUISkin Skin;
    private TimerSet Timers = new TimerSet();
    public float ZoomLevel = 800;
    public float DesignDPI = 72;
    void Update()
    {
        Timers.Update();
    }
    void OnGUI()
    {
        GUI.skin = Skin;
        float Width = Screen.width;
        float Height = Screen.height;
        Timer BackgroundTimer;
        BackgroundTimer = Timers.LinearTiming("BGFade", 1.0f);

        if (GUIEffects.FadeIn(BackgroundTimer))
        {
            // The box spans 1% to 99% of the width and 90% to 99% of the height.
            GUI.Box(new Rect(Width * 0.01f, Height * 0.9f, Width * .98f, Height * 0.09f), string.Empty);
            if (BackgroundTimer.State != Timer.TimerState.low)
            {
                BackgroundTimer=Timers.LinearTiming("TitleFade", 1.0f);
                if (GUIEffects.FadeIn(BackgroundTimer))
                {
                    GUI.Label(new Rect(Width * 0.1f, Height * 0.9f, Width * .8f, Height * 0.09f), "Core");
                    if (BackgroundTimer.State == Timer.TimerState.high)
                    {                        
                        // Starts counting only after the title has fully faded in.
                        BackgroundTimer=Timers.LinearTiming("TitleDisplay",4.0f);                      
                        if (BackgroundTimer.State == Timer.TimerState.high)
                        {
                            // Reversing the two fade timers makes the title and bar fade back out.
                            Timers["TitleFade"].Reverse();
                            Timers["BGFade"].Reverse();
                            Debug.Log("Reversing Timers!");
                        }
                    }
                }
            }
        }         
    }
}
