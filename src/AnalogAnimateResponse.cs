/*
 * Drives an animation clip like a gauge. Start begins playing the clip. Each update of the numeric
 * property it reads then freezes the clip at the point that matches the value within the
 * property's Minimum to Maximum range.
 */
using UnityEngine;

public class AnalogAnimateResponse : MonoBehaviour, ISharedPropertyUser {
    public string VarName = string.Empty;

    public AnimationClip Anim;

    private AnimationState ActiveAnim;
    private bool State = false;
    private SharedVariable Prop;

    public bool Reverse;

    void Start() {
        Prop = (SharedVariable)InteractionSystem.Depend(gameObject, this, VarName);
        gameObject.animation.Play(Anim.name);
        ActiveAnim = gameObject.animation[Anim.name];
        ActiveAnim.speed = 1f;
        ActiveAnim.normalizedTime = 0f;
    }

    public void PropertyUpdated() {
        float F = float.Parse(Prop.Value);

        // Maps the value into 0..1 across the range, then sets speed 0 to hold the frame. For
        // example, Minimum 0, Maximum 10 and Value "2.5" give 0.25, or 0.75 when Reverse is set.
        float NormalizedTime = (F - Prop.Minimum) / (Prop.Maximum - Prop.Minimum);
        ActiveAnim.speed = 0f;
        if (Reverse) {
            ActiveAnim.normalizedTime = 1f - NormalizedTime;
        }
        else {
            ActiveAnim.normalizedTime = NormalizedTime;
        }
    }
}
