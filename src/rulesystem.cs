using UnityEngine;

public class rulesystem : ScriptStep
{


    // Set Custom Script Arguments Here
    public string On="yes";

    public override void Begin()
    {

        GameObject PlantRules = GameObject.Find("Plant Rules");
        if (PlantRules != null)
        {
            // Only the exact text "yes" turns it on; any other value turns it off. If no object is
            // named "Plant Rules", the step only finishes.
            if (On == "yes")
            {
                PlantRules.active = true;
            }
            else
            {
                PlantRules.active = false;
            }
        }

        Finished();

    }

}
