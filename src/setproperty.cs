using UnityEngine;

public class setproperty : ScriptStep
{


    // Set Custom Script Arguments Here
    public string Target;
    public string Value;

    public override void Begin()
    {
        // Passes the name and value through unchanged.
        InteractionSystem.SetValue(Target, Value);
        Finished();
    }

}
