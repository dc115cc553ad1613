/*
 * Writes ValueIfTrue into its output property when every listed condition's property equals its
 * expected value. Otherwise it writes ValueIfFalse, if SetIfFalse allows. Start subscribes to each
 * condition's property as a reader, so any change among them re-evaluates the whole list.
 */
using UnityEngine;

public class CalculatedSharedProperty : MonoBehaviour, ISharedPropertyUser {
    public string VariableName = string.Empty;
    private SharedProperty Prop;

    // The Value that comes out the other end - one could presume it would be an input to another script.
    public string ValueIfTrue = string.Empty;
    public string ValueIfFalse = string.Empty;

    public BasicCondition[] Conditions;
    public bool SetIfFalse = true;


	// Use this for initialization
	void Start() {
        Prop = InteractionSystem.Connect(gameObject, VariableName);
        for (int i = 0; i < Conditions.Length; i++) {
            Conditions[i].Property = InteractionSystem.Depend(gameObject, this, Conditions[i].Variable);
        }
	}

    public void PropertyUpdated() {
        if (Conditions != null) {
            bool AndResult = true;
            // Stops at the first mismatch. An empty list leaves AndResult true and so writes
            // ValueIfTrue.
            foreach (BasicCondition Condition in Conditions) {
                if (Condition.Property.Value != Condition.Value) {
                    AndResult = false;
                    break;
                }
            }

            if (AndResult) {
                Prop.Set(ValueIfTrue);
            }
            else {
                if (SetIfFalse) {
                    Prop.Set(ValueIfFalse);
                }
            }
        }
    }
}
