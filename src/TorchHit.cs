/*
 * Turns TargetLight's light on while the main camera's collider is inside this trigger, off on
 * leaving.
 */
using UnityEngine;

public class TorchHit : MonoBehaviour {

	public GameObject TargetLight;

	void OnTriggerEnter (Collider Other) {
		if (Other.gameObject==Camera.main.gameObject) {
			TargetLight.light.enabled=true;
		}
	}

	void OnTriggerExit (Collider Other) {
		if (Other.gameObject==Camera.main.gameObject) {
			TargetLight.light.enabled=false;
		}
	}
}
