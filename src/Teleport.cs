/*
 * Fades a full-screen texture in over one second, then puts the camera 2 units above the
 * navigation mesh point nearest Dest, faces Dest, calls Tare, fades the texture out and removes
 * itself once fully faded.
 */
using UnityEngine;

public class Teleport : MonoBehaviour {

	LinearTimer Porting;
	public Texture2D Tex;
	public GameObject	Dest;
	// Use this for initialization
	void Start () {
		Porting = new LinearTimer(1);
		Porting.Start();
	}
	
	void OnGUI() {
		GUI.color =new Color(1f,1f,1f,Porting.Percentage);
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),Tex);
		GUI.color = Color.white;
	}
	
	// Update is called once per frame
	void Update () {
		Porting.Update();
		if (Porting.State == Timer.TimerState.high) {
			NavMeshHit Hit;
			if (NavMesh.SamplePosition(Dest.transform.position,out Hit, 8f, 1)) {
				Camera.main.transform.position = new Vector3(Hit.position.x,Hit.position.y+2,Hit.position.z);
			 	if ((Hit.position - Dest.transform.position).magnitude < 3) {
					Vector3 Start = new Vector3(Hit.position.x,Hit.position.y,Hit.position.z);
					Vector3 End = new Vector3(Dest.transform.position.x,Hit.position.y,Dest.transform.position.z);
					float D = (Start - End).magnitude;
					// A landing point within 3 units is pushed 2.5 units farther from Dest
					// horizontally: Hit (0,0,0) and Dest (1,5,0) give (-2.5,0,0), used only if on
					// the mesh.
					float SC = 2.5f/D;
					Vector3 Dest2 = Start + (Start - End)*SC;
					
					if (NavMesh.SamplePosition(Dest2,out Hit,1f, 1)) {
						Camera.main.transform.position = new Vector3(Hit.position.x,Hit.position.y+2,Hit.position.z);
					}
				}

				Camera.main.transform.LookAt(Dest.transform);
			}
			Camera.main.GetComponent<CameraAndMovement>().Tare ();
			Porting.Downwards();
		}
		if (Porting.State == Timer.TimerState.low) {
			Destroy (this);
		}
	}
}
