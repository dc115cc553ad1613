/*
 * Turns the object toward the main camera every frame. It then puts back one Euler angle from its
 * starting rotation, keeping that angle fixed.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour {
    public enum FacingMode { spinony, spinonx, spinonz }
    public FacingMode Face = FacingMode.spinony;
    Quaternion OriginalRot;
    private Vector3 Original;
	// Use this for initialization
	void Start () {
        OriginalRot = transform.localRotation;
        Original = transform.localRotation.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
        transform.LookAt(Camera.main.transform);
        // For example, a start of (0,30,0) and a look-at of (10,200,0) give (10,230,0). Spinony
        // then restores y, giving (10,30,0).
        Vector3 Adjustment = transform.localRotation.eulerAngles + Original;
        
        if (Face == FacingMode.spinony)
        {
            Adjustment = new Vector3(Adjustment.x, Original.y, Adjustment.z);
            transform.localRotation = Quaternion.Euler(Adjustment);
        }
        if (Face == FacingMode.spinonx)
        {
            Adjustment = new Vector3(Original.x, Adjustment.y, Adjustment.z);
            transform.localRotation = Quaternion.Euler(Adjustment);
        }
        if (Face == FacingMode.spinonz)
        {
            Adjustment = new Vector3(Adjustment.x, Adjustment.y, Original.z);
            transform.localRotation = Quaternion.Euler(Adjustment);
        }
	}
}
