/*
 * Script step that turns indicators on when On is exactly "yes", otherwise off, then finishes at
 * once.
 */
using UnityEngine;

public class indicators : ScriptStep
{


    // Set Custom Script Arguments Here
    public string On="yes";

    DisplayModeBase Bs;


    public override void Begin()
    {
        if (On == "yes")
        {
           IndicatorVis.On();
        }else {
            IndicatorVis.Off();
        }

        Finished();

    }

}
