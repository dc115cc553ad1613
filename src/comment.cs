/*
 * Shows a caption that stays on screen. Begin marks the step Persistent and finishes at once.
 * OnGUI then keeps drawing Text in a full-width box, using the camera's ScriptSystemUI skin when
 * one exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class comment : ScriptStep {

	public string Text = string.Empty;
	public string Position = "bottom";
	ScriptSystemUI UI;
	
	public override void Begin ()
	{
		UI = Camera.main.GetComponent<ScriptSystemUI>();
		Persistent = true;
		Finished();
	}
	
	private static Dictionary<string,int> d;
	
	public override void OnGUI ()
	{
		
		if (Text == string.Empty) {
			return;
		}
		if (UI != null) {
			GUI.skin = UI.Skin;
		}
		// Position values other than "bottom" or "top" draw nothing.
		switch (Position) {
		case "bottom":
			GUI.Box(new Rect(10,Screen.height - 40,Screen.width - 20, 30), Text);
			break;
		case "top":
			GUI.Box(new Rect(10,10,Screen.width - 20, 30), Text);
			break;
		}
		
	}
	
	public override void Reset ()
	{
		/// This is a persistent step. Don't clean it up!
	}
	
}
