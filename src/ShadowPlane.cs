/*
 * Flips the object by 180 degrees whenever the main camera is beyond the object's position on the
 * chosen axis, and restores the starting rotation otherwise. Because of ExecuteInEditMode it also
 * runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]

public class ShadowPlane : MonoBehaviour {
    Vector3 Base = Vector3.zero;
    // Use this for initialization
	void Start () {
        // The world rotation at start, which every flip is measured from.
        Base = transform.rotation.eulerAngles;
	}
    public enum Axis { xaxis, yaxis, zaxis };
    public Axis FlipAxis = Axis.yaxis;
	// Update is called once per frame
	void Update () {
        if (FlipAxis==Axis.yaxis)
        {
            if (Camera.main.transform.position.y > transform.position.y)
            {
                // For example, a Base of (90,0,0) becomes (270,0,0) while the camera is above the
                // object.
                gameObject.transform.rotation = Quaternion.Euler(new Vector3(Base.x + 180, Base.y, Base.z));
            }
            else
            {
                gameObject.transform.rotation = Quaternion.Euler(Base);
            }
        }
        if (FlipAxis == Axis.zaxis)
        {
            if (Camera.main.transform.position.z > transform.position.z)
            {
                gameObject.transform.rotation = Quaternion.Euler(new Vector3(Base.x + 180, Base.y, Base.z));
            }
            else
            {
                gameObject.transform.rotation = Quaternion.Euler(Base);
            }
        }
        if (FlipAxis == Axis.xaxis)
        {
            if (Camera.main.transform.position.x > transform.position.x)
            {
                // The x axis flips around z, while the y and z axes both flip around x.
                gameObject.transform.rotation = Quaternion.Euler(new Vector3(Base.x, Base.y, Base.z+180));
            }
            else
            {
                gameObject.transform.rotation = Quaternion.Euler(Base);
            }
        }
	}
}
