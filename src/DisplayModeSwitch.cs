/*
 * Pressing T toggles the main camera's DisplayModeBase between "Temperature" and "None"; the
 * switch itself happens in that component's Update.
 */
using UnityEngine;

public class DisplayModeSwitch : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.T))
		{
			DisplayModeBase S = Camera.main.GetComponent<DisplayModeBase>();
			if(S.ModeName == "Temperature")
			{
				S.ModeName = "None";
			}
			else
			{
				S.ModeName = "Temperature";
			}
		}
	}
}
