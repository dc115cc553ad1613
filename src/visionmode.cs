/*
 * Script step that sets the main camera's display mode name to Name, then finishes at once.
 */
using UnityEngine;

public class visionmode : ScriptStep
{


    // Set Custom Script Arguments Here
    public string Name=string.Empty;

    DisplayModeBase Bs;


    public override void Begin()
    {
        Bs = Camera.main.GetComponent<DisplayModeBase>();
        Bs.ModeName = Name;

        Finished();

    }

}
