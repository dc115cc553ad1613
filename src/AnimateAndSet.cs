/*
 * Plays a clip on Target when interacted with, then writes VariableValue into the linked property
 * once the clip has finished, or writes it at once when no clip is set. Interact starts the clip
 * and marks the interaction running. Update polls the clip state and ends the run when it sees the
 * clip finish.
 */
using UnityEngine;

public class AnimateAndSet : Interaction {

    public GameObject Target;


    public AnimationClip Anim;
    
    public string VariableName = string.Empty;
    public string VariableValue = string.Empty;

    private SharedProperty Prop;
    private bool WasAnimating = false;
    private AnimationState State;

    void Start() {
        if (Target == null) {
            Target = this.gameObject;
        }
        Prop = InteractionSystem.Link(gameObject, VariableName);
    }

    public override void Interact(Interactor I) {
        
        if (Anim != null) {
            Target.animation.Play(Anim.name);
            State = Target.animation[Anim.name];
            Running = true;
        }
        else {
            Prop.Set(VariableValue);
        }
    }

    void Update() {
        if (State == null)
            return;

        // The clip counts as finished when normalizedTime rises above zero and then falls back to
        // zero. WasAnimating records the rise, so the zero at the very start is not taken as the
        // end.
        if (State.normalizedTime > 0.0f ) {
            if (!WasAnimating) {
                WasAnimating = true;
            }
        }
        else {
            if (WasAnimating) {
                Prop.Set(VariableValue);
                Running = false;
                WasAnimating = false;
                State = null;
            }
        }
    }
}
