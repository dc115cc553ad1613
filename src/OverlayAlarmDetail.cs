using UnityEngine;

public class OverlayAlarmDetail : MonoBehaviour {
	public GameObject[] Objects;

	void OnGUI () {
		for (int i=0 ; i<Objects.Length; i++) {
			Vector3 V=Camera.main.WorldToScreenPoint(Objects[i].transform.position);
			// Only points on screen and in front of the camera get a label.
			if (V.x>0 && V.x<Screen.width && V.y>0 && V.y<Screen.height && V.z>0 ) {
				GUI.color=Color.black;
				// GUI y grows downward, so V.y is flipped; the name sits 15 pixels above "OK".
				GUI.Label(new Rect(V.x,Screen.height-(V.y+15),Screen.width,30),Objects[i].name);
				GUI.Label(new Rect(V.x,Screen.height-V.y,Screen.width,30),"OK");
			}
		}
	}
}
