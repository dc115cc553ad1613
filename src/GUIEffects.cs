using UnityEngine;

/*
 * Classification: Core Code
 * 
 * Description:This is a timer-specific GUI Effect
 */


public class GUIEffects	{

	//fade in method.  Doers the color setting for a duration Percentage...
	//while you want to change, dont...but you can
	public static bool FadeIn(Timer T)
		{
		if (T == null)return false;
		// A timer in low state draws nothing and leaves GUI.color unchanged.
		if (! T.HasStarted )return false;
		GUI.color= new Color(1.0f,1.0f,1.0f,T.Percentage);
		return true;
		}
}
