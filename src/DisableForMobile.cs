/*
 * On Start, disables every MonoBehaviour on this object whose type name matches an entry in
 * Behaviours once spaces are removed from that entry.
 */
using UnityEngine;

public class DisableForMobile : MonoBehaviour {
	
	public string[] Behaviours;

	// Use this for initialization
	void Start () {
		MonoBehaviour[] Scripts = GetComponents<MonoBehaviour>();
		foreach(MonoBehaviour script in Scripts){
			string Name = script.GetType().Name;
			foreach(string target in Behaviours){
				string targetName = target.Replace(" ",string.Empty);
				if(Name==targetName){
					script.enabled = false;
					break;
				}
			}
		}
	}
}
