/*
 * On Start, destroys this object and every descendant, children before parents, on any platform.
 */
using UnityEngine;

public class NotOnMobile : MonoBehaviour {
	
	void DestroyAllChildren(GameObject GO){
		for (int i=0; i<GO.transform.GetChildCount(); i++){
			GameObject Child = GO.transform.GetChild(i).gameObject;
			DestroyAllChildren(Child);
		}
		Destroy(GO);
	}
	
	// Use this for initialization
	void Start () {
		DestroyAllChildren(gameObject);		
	}
}
