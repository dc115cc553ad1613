/*
 * Runs the fade from OnGUI, driven by Step. Interact only records the start time and sets Step to
 * 1. Each later OnGUI call works out the current stage's alpha from Time.time and advances Step
 * when a stage ends.
 */
using UnityEngine;

/// <summary>
/// Fades to black over one second, sets the variable under full black, then, with AndBackAgain,
/// fades back over one second.
/// </summary>
public class ScreenFade : Interaction {

    public string VariableName = string.Empty;

    public string VariableValue = string.Empty;

    public bool AndBackAgain = true;
    
    public Texture2D Black;
    
    /// <summary>
    /// Start time of the current stage. It is negative until the first Interact.
    /// </summary>
    float Timing = -1f;

    SharedProperty Prop;

    /// <summary>
    /// 0 means idle, 1 fading to black, 2 full black, 3 fading back.
    /// </summary>
    int Step = 0;

    void Start() {
        if (VariableName != string.Empty) {
            Prop = InteractionSystem.Connect(gameObject, VariableName);
        }

        base.Start();
    }

    public override void Interact(Interactor I) {
        Timing = Time.time;
        Step = 1;
    }

    void OnGUI() {
        // Stages are checked in reverse order, so a stage entered during this call is drawn from
        // the next call on.
        if (Step == 3) {
            // Example: 0.4 s into this stage, Alpha becomes 0.6 after the flip below.
            float Alpha = (Time.time - Timing);
            if (Alpha >= 1f) {
                Timing = Time.time;
                Alpha = 1f;
                Step = 0;
            }
            Alpha = 1f - Alpha;
            GUI.color = new Color(1f, 1f, 1f, Alpha);
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), Black);

            GUI.color = Color.white;
        }

        if (Step == 2) {
            // Without AndBackAgain, Step stays at 2. The texture stays drawn and the property set
            // repeats on each call, which Set turns into no-ops after the first.
            if (AndBackAgain)
                Step = 3;
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), Black);
            if (Prop != null) {
                Prop.Set(VariableValue);
            }
        }

        if (Step == 1) {
            // Alpha is seconds since Interact, so 0.4 s gives 40% opacity. It is clamped at 1 when
            // the stage ends.
            float Alpha = (Time.time - Timing);
            if (Alpha >= 1f) {
                Step = 2;
                Timing = Time.time;
                Alpha = 1f;
            }
            GUI.color = new Color(1f, 1f, 1f, Alpha);
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), Black);


            GUI.color = Color.white;           
        } 

    }
}
