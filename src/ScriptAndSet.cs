/*
 * Runs an optional Before script, writes Value to the property, then runs an optional After
 * script. The interaction stays marked running until the last script finishes. Interact starts the
 * sequence, and Update polls the current script's Playing flag to step from one stage to the next.
 */
using UnityEngine;

public class ScriptAndSet : Interaction {

    public string Before = string.Empty;
    public string After = string.Empty;
    public string Variable = string.Empty;
    public string Value = string.Empty;
    private SharedProperty Prop;
    /// <summary>
    /// 0 while the Before script plays, 1 once the property has been written.
    /// </summary>
    private int Stage = 0;
    private ScriptSystem Current;

    public override void Interact( Interactor I ) {
        // Connects lazily on the first interaction rather than in Start.
        if (Prop == null)
            Prop = InteractionSystem.Connect(gameObject, Variable);
        Stage = 0;

        if (Before != string.Empty) {
            // The script body is wrapped in script tags before being handed to
            // ScriptSystem.RunScript.
            Current = ScriptSystem.RunScript("<script>" + Before + "</script>");
            Current.CameraControl = false;
            Current.CameraReturn = ScriptSystem.CameraOnFinish.leave;

            Running = true;
        } else {
            Prop.Set(Value);
            
            if (After != string.Empty) {
                Stage = 1;
                Current = ScriptSystem.RunScript("<script>" + After + "</script>");
                Current.CameraControl = false;
                Current.CameraReturn = ScriptSystem.CameraOnFinish.leave;

                Running = true;
            }
          }
    }

    public void Update() {
        // Fires on the first frame after the current script stops playing. Clearing Current keeps
        // it from firing again for the same script.
        if (Running && Current != null && !Current.Playing) {
            Current = null;
            if (Stage == 0) {
                Prop.Set(Value);
                Stage = 1;
                if (After != string.Empty) {
                    Current = ScriptSystem.RunScript("<script>" + After + "</script>");
                    Current.CameraControl = false;
                    Current.CameraReturn = ScriptSystem.CameraOnFinish.leave;
                } else {
                    Running = false;
                }
            } else {
                Running = false;
            }
        }
    }
}
