/*
 * Plays a clip forward when the property it reads takes VarValue, and backward when it moves to
 * any other value.
 */
using UnityEngine;

public class AnimateResponse  : MonoBehaviour, ISharedPropertyUser {

    public GameObject Target;

    public AnimationClip Anim;

    /// <summary>
    /// True while the clip was last played forward. It stops a change between two non-matching
    /// values, such as "2" to "3" with VarValue "1", from replaying the backward run.
    /// </summary>
    private bool State = false;

	// Use this for initialization
	void Start () {
        if (Target == null) {
            Target = this.gameObject;
        }
        Prop = InteractionSystem.Depend(gameObject, this, VarName);
	}

    public string VarName = string.Empty;
    public string VarValue = string.Empty;
    private SharedProperty Prop;
    public float WindDownSpeed = 1f;
    public float WindUpSpeed = 2f;

    public void PropertyUpdated() {
        if (Prop.Value == VarValue) {
            if (!State) {
                Target.animation.Play(Anim.name);
                Target.animation[Anim.name].time = 0f;
                Target.animation[Anim.name].speed = WindDownSpeed;    
                State = true;
            }
        }
        else {
            if (State) {
                Target.animation.Play(Anim.name);
                // Backward playback starts at the clip's end with negative speed. WindUpSpeed 2
                // runs it back to the start twice as fast.
                Target.animation[Anim.name].normalizedTime = 1f;
                Target.animation[Anim.name].speed = -WindUpSpeed;
                State = false;
            }
        }
    }
}
