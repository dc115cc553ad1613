/*
 * On Start, destroys this object and all of its descendants unless the game is running on Android
 * or an iPhone player.
 */
using UnityEngine;

public class OnlyOnMobile : MonoBehaviour {
	
	void DestroyAllChildren(GameObject GO){
		for (int i=0; i<GO.transform.GetChildCount(); i++){
			GameObject Child = GO.transform.GetChild(i).gameObject;
			DestroyAllChildren(Child);
		}
		Destroy(GO);
	}
	
	void Start () {
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) DestroyAllChildren(gameObject);
	}
}
