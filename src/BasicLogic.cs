/*
 * Combines several property conditions into one output property. Start subscribes to each
 * condition's property as a reader and connects to the output as a writer. Every change to any
 * input re-evaluates all conditions and writes ValueIfTrue or ValueIfFalse. Because
 * SharedProperty.Set ignores an unchanged value, readers of the output hear only of real changes.
 */
using UnityEngine;

/// <summary>
/// One test: the property named Variable must equal Value. Property is resolved from Variable in
/// Start.
/// </summary>
[System.Serializable]
public class BasicCondition {
    public string Variable;
    public string Value;
    public SharedProperty Property;
}

public class BasicLogic : MonoBehaviour, ISharedPropertyUser {
    public enum Expression {
        and, or, nor, xor
    }

    public string VariableName = string.Empty;
    private SharedProperty Prop;

    // The Value that comes out the other end - one could presume it would be an input to another script.
    public string ValueIfTrue = string.Empty;
    public string ValueIfFalse = string.Empty;

    public BasicCondition[] Conditions;
    public Expression Comparison;
    /// <summary>
    /// When false, a false result leaves the output at its last value.
    /// </summary>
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
            // Tallies matches in one pass. A match sets AnyHolds and clears NoneHolds; a mismatch
            // clears AllHold. With no conditions, and and nor yield true while or and xor yield
            // false.
            bool AnyHolds = false;
            bool AllHold = true;
            bool NoneHolds = true;
            foreach (BasicCondition Condition in Conditions) {
                if (Condition.Property.Value != Condition.Value) {
                    AllHold = false;
                }
                else {
                    AnyHolds = true;
                    NoneHolds = false;
                }
            }

            bool ExpressionTrue = false;
            // Example: with three conditions of which one matches, and gives false, or gives true,
            // nor gives false and xor gives true.
            switch (Comparison) {
                case Expression.and:
                    if (AllHold)
                        ExpressionTrue = true;
                    break;
                case Expression.or:
                    if (AnyHolds)
                        ExpressionTrue = true;                
                    break;
                case Expression.nor: // Either no conditions, or it's the other way around.
                    if (NoneHolds)
                        ExpressionTrue = true;
                    break;
                // Here xor is true when some but not all conditions match.
                case Expression.xor: 
                    if (AnyHolds && !AllHold)
                        ExpressionTrue = true;
                    break;
            }

            if (ExpressionTrue) {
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
