/*
 * Shows or hides Target through an animation and records the result in a shared property it
 * writes. When the property is not AppearValue, Interact activates Target and its whole hierarchy,
 * parents it under this object and plays the clip. When it is AppearValue, the clip plays the
 * other way. Update waits for the clip to end, then swaps the property value and the offered
 * label, and deactivates Target after a hide. AnimationTurnsOff chooses which direction of the
 * clip hides.
 */
using UnityEngine;

public class Appear : Interaction {
    
    public GameObject Target;

    public AnimationClip Anim;
    
    public string VariableName = string.Empty;

    public bool AnimationTurnsOff = true;

    public string AppearText = "Turn On";
    public string AppearValue = "1";

    public string DisappearText = "Turn Off";
    public string DisappearValue = "0";

    private SharedProperty Prop;
    private bool WasAnimating = false;
    private AnimationState State;

    void Start() {
        if (Target == null) {
            Target = this.gameObject;
        }
        Prop = InteractionSystem.Connect(gameObject, VariableName);
        string V = Prop.Value;
        // An empty or DisappearValue property counts as hidden, so the first action offered is to
        // show.
        if (V == string.Empty || V == DisappearValue) {
            Name = AppearText;
        }
        else {
            Name = DisappearText;
        }
        base.Start();
    }

    public override void Interact(Interactor I) {
        WasAnimating = false;
        Target.animation.Play(Anim.name);
        State = Target.animation[Anim.name];
        Running = true;

        // AppearValue means Target is showing, so this branch plays the hide direction.
        // Deactivation waits until Update sees the clip end.
        if (Prop.Value == AppearValue) {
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
            Activate(Target,true);
            Target.transform.parent = gameObject.transform;
            Debug.Log("Setting Parent!");
            if (!AnimationTurnsOff) {
                State.normalizedTime = 1f;
                State.speed = -1f;
            }
            else {
                State.time = 0f;
                State.speed = 1f;
            }
        }
    }

    /// <summary>
    /// Sets the active flag depth-first on every object under GO, children before the object
    /// itself.
    /// </summary>
    void Activate(GameObject GO, bool en) {
        for (int i = 0; i < GO.transform.GetChildCount(); i++) {
            Activate(GO.transform.GetChild(i).gameObject, en);
        }
        GO.active = en;
    }

    void Update() {
        if (State == null)
            return;

        if (State.normalizedTime > 0.0f) {
            if (!WasAnimating) {
                WasAnimating = true;
            }
        }
        else {
            // Runs once per play, when normalizedTime falls back to zero after having been above
            // it. Clearing State makes later frames return early.
            if (WasAnimating) {
                if (Prop.Value != AppearValue) {
                    Name = DisappearText;
                    Prop.Set(AppearValue);
                    State = null;
                }
                else {
                    Name = AppearText;
                    Prop.Set(DisappearValue);
                    State = null;
                    Activate(Target, false);
                }
                Running = false;
            }
        }
    }
}
