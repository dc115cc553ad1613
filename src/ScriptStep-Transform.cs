/*
 * Steps that toggle objects and components by name. behaviour enables or disables every
 * MonoBehaviour on the target whose type name equals Script. enable and disable set the target's
 * active flag. A missing target logs an error, and each step still finishes.
 */
using System;
using UnityEngine;

public class behaviour : ScriptStep {

	public string Target;
	public string Script;
	public string Enable;
	
	public override void Begin ()
	{
		GameObject GO = Parent.GetObjectByName(Target);
		if (GO == null) {
			Debug.LogError("Could Not Find Target Object");
		}
		else {
			MonoBehaviour[] Other = GO.GetComponents<MonoBehaviour>();
			foreach (MonoBehaviour MB in Other) {
				if (MB.GetType().Name == Script) {
					// Only "true" or "yes" enable; any other value, null included, disables.
					if (Enable == "true" || Enable == "yes") MB.enabled = true;
					else MB.enabled = false;
				}
			}
		}
		Finished();
	}
}

public class enable : ScriptStep {
	
	public string Target;
	public string AndChildren;
	
	public override void Begin ()
	{
		GameObject GO = Parent.GetObjectByName(Target);
		if (GO == null) {
			Debug.LogError("Could Not Find Target Object");
		}
		else {
			// AndChildren is not read; only the active flag of the target is set.
			GO.active = true;
		}
		Finished();
	}
}
public class disable : ScriptStep {
	
	public string Target;
	public string AndChildren;
	
	public override void Begin ()
	{
		GameObject GO = Parent.GetObjectByName(Target);
		if (GO == null) {
			Debug.LogError("Could Not Find Target Object");
		}
		else {
			GO.active = false;
		}
		Finished();
	}
}
