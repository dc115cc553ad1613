/*
 * Script step that moves a shared property from its current number to a target over a set time. It
 * eases through SmoothStep applied twice for a flatter start and end, and writes the value back as
 * text on each update until done.
 */
using UnityEngine;

public class animatepropertysmooth : ScriptStep
{


    // Set Custom Script Arguments Here
    public string Target;
    public string Value = "100";
    public string Duration = "2";

    float Timing = 2f;


    SharedProperty Prop;
    float FromValue;

    float StartTime = -1f;
    float ToValue= 100f;



    public override void Begin()
    {


        Prop =InteractionSystem.GetProp(Target);

        if (Prop == null)
            Finished();


        // Parsing stops at the first bad value, and the values not yet parsed keep their defaults:
        // duration 2 seconds, target 100, start 0.
        try {
            // Parse Args
            Timing = float.Parse(Duration);
            ToValue = float.Parse(Value);
            FromValue = float.Parse(Prop.Value);
            }
        catch {

        }

        StartTime = Time.time;

    }


    public override void OnUpdate()
    {
        
        // Example: a quarter of the way through, the first SmoothStep gives 0.156 and the second
        // gives 0.066, against 0.156 for the single-eased step.
        float DVal = Mathf.SmoothStep(0, 1, Mathf.SmoothStep(0,1f,(Time.time - StartTime) / Timing));

        if (DVal >= 1)
        {
            Prop.Set(Mathf.Lerp(FromValue, ToValue, DVal).ToString());
            Finished();
        }
        else {
            Prop.Set(Mathf.Lerp(FromValue, ToValue, DVal).ToString());
        }
    }


}
