using UnityEngine;

public class pinproperty : ScriptStep
{


    // Set Custom Script Arguments Here
    public string Target;

    public override void Begin()
    {
        // Target is handed over as given.
        IndustrialUI.Pin(Target);
        Finished();
    }

}
