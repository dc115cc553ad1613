/*
 * Toggles a shared property between SwitchOnValue and SwitchOffValue through an animation and
 * keeps its offered label in step. Start connects as a writer and picks the label from the current
 * value. Interact plays the clip in the direction for the coming change. Update waits for the clip
 * to end, then writes the new value and flips the label. When starting the clip throws, the toggle
 * happens at once inside Interact.
 */
using UnityEngine;

public class Switch : Interaction {

    public GameObject Target;


    public AnimationClip Anim;
    
    public string VariableName = string.Empty;

    public bool AnimationTurnsOff = true;

    public string SwitchOnText = "Turn On";
    public string SwitchOnValue = "1";

    public string SwitchOffText = "Turn Off";
    public string SwitchOffValue = "0";

    private SharedProperty SwitchValue;
    private bool WasAnimating = false;
    private AnimationState State;
    /// <summary>
    /// Starts empty, so the first Update that runs with a non-empty VariableName reconnects the
    /// property.
    /// </summary>
    private string OldVariableName = string.Empty;
    // This is an ugly hack!
    void Start() {
        if (Target == null) {
            Target = this.gameObject;
        }
        SwitchValue = InteractionSystem.Connect(gameObject, VariableName);
        if (SwitchValue == null) {
            Debug.LogError("Switch Function - Invalid Variable : " + VariableName);
            return;
        }
        
        string V = SwitchValue.Value;
        // An empty or off value shows the turn-on label first.
        if (V == string.Empty || V == SwitchOffValue) {
            Name = SwitchOnText;
        }
        else {
            Name = SwitchOffText;
        }

        base.Start();
    }

    public override void Interact(Interactor I) {
        WasAnimating = false;
        try {
            Target.animation.Play(Anim.name);
            State = Target.animation[Anim.name];

            // An off value means this press turns on. When AnimationTurnsOff is true, turning on
            // plays the clip backward from its end; when false, it plays forward from its start.
            if (SwitchValue.Value == SwitchOffValue) {
                if (AnimationTurnsOff) {
                    State.normalizedTime = 1f;
                    State.speed = -1f;
                }
                else {
                    State.time = 0f;
                    State.speed = 1f;
                }
            }
            else {
                if (!AnimationTurnsOff) {
                    State.normalizedTime = 1f;
                    State.speed = -1f;
                }
                else {
                    State.time = 0f;
                    State.speed = 1f;
                }
            }

            Running = true;
        }
        catch {
            if (SwitchValue.Value == SwitchOffValue) {
                Name = SwitchOffText;
                SwitchValue.Set(SwitchOnValue);
                State = null;
            }
            else {
                Name = SwitchOnText;
                SwitchValue.Set(SwitchOffValue);
                State = null;
            }
            Running = false;
        }
    }

    void Update() {
        if (State == null)
            return;

        // Only checked while an animation is pending, since Update returns early otherwise. The
        // reconnect first drops the first registration held by this object.
        if (VariableName != OldVariableName) {
            if (SwitchValue != null) {
                SwitchValue.Unsubscribe(gameObject);
            }
            
            SwitchValue = InteractionSystem.Connect(gameObject, VariableName);
            OldVariableName = VariableName;
        }
        if (State.normalizedTime > 0.0f) {
            if (!WasAnimating) {
                WasAnimating = true;
            }
        }
        else {
            // normalizedTime returning to zero after rising above it marks the end of the clip.
            // The value then flips, Name becomes the label for the next press, and State is
            // cleared.
            if (WasAnimating) {
                if (SwitchValue.Value == SwitchOffValue) {
                    Name = SwitchOffText;
                    SwitchValue.Set(SwitchOnValue);
                    State = null;
                }
                else {
                    Name = SwitchOnText;
                    SwitchValue.Set(SwitchOffValue);
                    State = null;
                }
                Running = false;
            }
        }
    }
}
