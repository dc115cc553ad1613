using UnityEngine;

public class rulesystem : ScriptStep
{


    // Set Custom Script Arguments Here
    public string On="yes";

    // Kept, since an inactive object can no longer be found by name.
    static GameObject PlantRules;

    public override void Begin()
    {

        GameObject Found = GameObject.Find("Plant Rules");
        if (Found != null) PlantRules = Found;
        if (PlantRules != null)
        {
            // Only the exact text "yes" turns it on; any other value turns it off. If no object
            // named "Plant Rules" was ever found, the step only finishes.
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
