/*
 * Base for responses that react to their conditions turning on or off instead of being offered as
 * actions. It subscribes to each condition's property, reports the initial state through
 * StatusChanged and then calls Init. After that, StatusChanged is called only when the readiness
 * from base.isReady() changes.
 */
using UnityEngine;

public abstract class ComplexResponse : Interaction , ISharedPropertyUser {
    private bool WasActive = false;

    public abstract void StatusChanged(bool f);

    /// <summary>
    /// Always false, so Interactor.AddInteractions never lists this as an action.
    /// </summary>
    public override bool isReady() {
        return false;
    }

    public override void Interact(Interactor I) {
    }

    public virtual void Init() {
    }

    void Start() {
        foreach (InteractionLink l in Conditions) {
            l.Prop = InteractionSystem.Depend(gameObject, this, l.Variable);
        }

        if (base.isReady()) {
            WasActive = true;
            StatusChanged(true);
        }
        else {
            WasActive = false;
            StatusChanged(false);
        }
        Init();
    }

    public void PropertyUpdated() {
        // Updates arriving while disabled are ignored and leave WasActive untouched. A change made
        // then is reported at the next update after re-enabling, and only if the state still
        // differs.
        if (!this.enabled)
            return;
        Debug.Log("Subscribed Property Has Been Updated!");
        if (base.isReady()) {
            if (!WasActive) {
                StatusChanged(true);
            }
            WasActive = true;
        }
        else {
            if(WasActive) {
                StatusChanged(false);
            }
            WasActive = false;
        }
    }
}
