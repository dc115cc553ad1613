using UnityEngine;

public class unpinproperty : ScriptStep
{


    // Set Custom Script Arguments Here
    public string Target = string.Empty;
   

    public override void Begin()
    {
        // Target is handed over as given.
        IndustrialUI.Unpin(Target);
        Finished();
    }

}
