using UnityEngine;

// defines the look of a single point on the path,
// which may not be a piece of pipe.
[System.Serializable]
public class PipePointInfo {
	//this is where the point is in 3d space
	public Vector3 position = new Vector3(0,0,0);
	//this is how far around the pipe (in degrees) the texture should be rotated
	public float spin = 0;
	//size refers to the scale of the pipe at this point in space
	public float size = 1.0f;
	//The cross-section can be rolled if an interesting shape is being used for the pipe`s profile
	public Quaternion rotation = Quaternion.identity;
	//is this part a straight piece or on a curve?
	public enum Style { straight, ninety };
	/// <summary>
	/// Marks whether the point sits on a straight run or on a ninety-degree bend, which controls
	/// how the segment is shaped.
	/// </summary>
	public Style segmentstyle;
}
