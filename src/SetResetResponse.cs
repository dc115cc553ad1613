/*
 * Acts as a latch polled every frame. While unset, it waits for OnSetVariable to equal OnSetValue
 * and then writes SetValue. While set, it waits for OnResetVariable to equal OnResetValue and then
 * writes ResetValue. Names go through the static lookup, so they must be full "Object.Property"
 * names.
 */
using UnityEngine;

public class SetResetResponse : MonoBehaviour {
    public string VariableName;

    public string SetValue = string.Empty;
    public string ResetValue = string.Empty;

    public string OnSetVariable = string.Empty;
    public string OnSetValue = string.Empty;
    public string OnResetVariable = string.Empty;
    public string OnResetValue = string.Empty;

    private bool IsSet = false;

    void Update() {
        if (IsSet) {
            if (InteractionSystem.GetValue(OnResetVariable) == OnResetValue) {
                InteractionSystem.SetValue(VariableName, ResetValue);
                IsSet = false;
            }
        }
        else {
            if (InteractionSystem.GetValue(OnSetVariable) == OnSetValue) {
                InteractionSystem.SetValue(VariableName, SetValue);
                IsSet = true;
            }
        }

    }
}
