using System;
using UnityEngine;
[System.Serializable]
public class InteractionLink
{
    public string Variable; // what variable name to look for
    public string Value; // target value
    public enum ComparisonType { equal, notequal, greater, greaterequal, less, lessequal };
    public ComparisonType Comparison; // type of comparison to make
    public SharedProperty Prop;
}
/// <summary>
/// Base for interactions that are only allowed when their linked shared properties pass the listed
/// conditions.
/// </summary>
public abstract class Interaction : MonoBehaviour
{
    public string Name = string.Empty; // interaction name, most useful if you have multiple on one object
    public InteractionLink[] Conditions; // list of variables to interrogate
    public enum ConditionType { all, any, none, remaining };
    public ConditionType Action; // default condition type, we have multiple conditions to test
    protected bool Running = false;
    public bool isRunning()
    { return Running;
    }

    public abstract void Interact(Interactor I); // every interaction has an interface that the Interactor can call
    /// <summary>
    /// Links are resolved here once; isReady tries again for any that failed.
    /// </summary>
    public void Start() // forces links to be created at startup
    {
        for (int Loop = 0; Loop < Conditions.Length; Loop++)
        {
            Conditions[Loop].Prop = InteractionSystem.Link(this.gameObject, Conditions[Loop].Variable);
        }
    }
    public virtual bool isReady() // returns false unless the interaction is both enabled and in a valid state (pass conditions)
    {
        if (!enabled) return false;
        if (Conditions.Length==0) return true; // no conditions so always true
        bool Result=true;

        int PassCount = 0;
        foreach (InteractionLink IL in Conditions)
        {
            if (IL.Prop == null) // if we don't have a target to compare, allow it and return a warning [this shouldn't happen but you might forget stuff]
            { // however checking if variables are linked is slow so we avoid if possible
                IL.Prop = InteractionSystem.Link(this.gameObject, IL.Variable);
                if (IL.Prop == null) Debug.Log("Unable To Find Property " + IL.Variable);
            }
            // Only equal is evaluated; every other comparison passes, and a missing property counts
            // as passing.
            bool Pass = true;
            switch (IL.Comparison)
            {
                case InteractionLink.ComparisonType.equal:
                    if (IL.Prop != null && IL.Value != IL.Prop.Value) Pass = Result = false;
                    break;        
            }

            if (Action == ConditionType.any)
            {
                if (Pass) return true; // we only need to return true once
            }
            if (Pass) PassCount++;
        }
        // With all, one failure anywhere makes this false.
        if (Action == ConditionType.all)
        {
            if (Result == true) return true;
        }
        if (Action == ConditionType.none) // if we've never navigated a variable where the result is true, that must be our result
        {
            // PassCount counts the conditions that pass, so none is true only when every condition fails.
            if (PassCount == 0) return true;
        }
        // remaining is judged by the interactor once it has gone through all the others.
        if (Action == ConditionType.remaining) return true;
       

        return false; // anyway...
    }

}
