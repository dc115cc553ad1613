/*
 * Flies the main camera along a navigation mesh path to Destination, one corner-to-corner segment
 * at a time at Speed units per second, holding the camera's starting height above each corner.
 * Start builds the path through CreatePath, whose GetPathTo and GetNearestPath fall back to parent
 * objects and set Approx; a found path locks camera control and registers for escape. Update lerps
 * the position, aims the camera and blends its turns. Reaching the last corner, or Escaped,
 * unlocks control, deregisters and destroys the component.
 */
using UnityEngine;

/*
 * Classification: World Rendering
 * 
 * Description:Create a route to the desired target
 * from the camera.  Determine if the target is actually 
 * reachable.  Approximate (by using the closest parent object) 
 * when target not reachable
 */
public class FlyRoute : MonoBehaviour, EscapableAction
{

	LinearTimer HeadTurn;
	GameObject Obj;
	public GameObject	Target;
	public float		Speed = 0.2f;
	Quaternion			FromRotation;
	Vector3				StartPos, EndPos, NextPos;
	float 				InterDistance = 0.8f;
	public GameObject	Destination;
	public bool			Approx;
	float				Distance;
	
	//NavMeshPath
	NavMeshPath PathToFollow;
	int			Segment;
	float		 CameraHeight, SegmentDistance;
	bool		Ending;
	

	// Use this for initialization
	void Start () {
		
		// CreatePath leaves PathToFollow null when no route is found; only a found path also locks
		// camera control.
		CreatePath(Destination);
		if (PathToFollow ==null)return;
		CameraHeight = Camera.main.transform.position.y;
		
		HeadTurn = new LinearTimer(1.2f);
		HeadTurn.Start();
		
		Segment = 0;
		SegmentDistance = (PathToFollow.corners[1] - PathToFollow.corners[0]).magnitude;
		FromRotation = Camera.main.transform.rotation;
		
		StartPos = new Vector3(PathToFollow.corners[0].x,PathToFollow.corners[0].y+CameraHeight,PathToFollow.corners[0].z);
		EndPos = new Vector3(PathToFollow.corners[1].x,PathToFollow.corners[1].y+CameraHeight,PathToFollow.corners[1].z);
		if (PathToFollow.corners.Length > Segment+2) {
			NextPos = new Vector3(PathToFollow.corners[Segment+2].x,PathToFollow.corners[Segment+2].y+CameraHeight,PathToFollow.corners[Segment+2].z);
		} else {
			NextPos = Destination.transform.position;
		}
		// Starts the turn toward NextPos in the last 2 * Speed units of the segment: with Speed
		// 0.2 and a 4-unit segment, 1 - (0.2 / 4 * 2) = 0.9; a segment shorter than 2 * Speed goes
		// negative and is clamped to 0, so the turn spans the whole segment.
		InterDistance = 1 - (Speed / SegmentDistance * 2);
		if (InterDistance < 0)InterDistance=0;

	}
	
	// Update is called once per frame
	void Update () {
		if (PathToFollow == null) return;
		Distance += Speed * Time.deltaTime;
		
		float			Pos = Distance/SegmentDistance;
		if (Pos >=1) {
			Segment +=1;
			// With three corners there are segments 0 and 1; once Segment reaches 2, 3 <= 3 and
			// the flight ends, releasing control in the same order as Escaped.
			if (PathToFollow.corners.Length <= Segment+1) {
				CameraAndMovement.UnlockControl (this.gameObject);
				Escapable.RemoveEscapable (this);
				Destroy (this);
				return;
			}
			
			StartPos = new Vector3(PathToFollow.corners[Segment].x,PathToFollow.corners[Segment].y+CameraHeight,PathToFollow.corners[Segment].z);
			EndPos = new Vector3(PathToFollow.corners[Segment+1].x, PathToFollow.corners[Segment+1].y+CameraHeight,PathToFollow.corners[Segment+1].z);
			
			Distance = 0;
			SegmentDistance = (EndPos - StartPos).magnitude;
			Pos = 0;
			FromRotation =Camera.main.transform.rotation;
		
			if (PathToFollow.corners.Length > Segment+2) {
				NextPos = new Vector3(PathToFollow.corners[Segment+2].x, PathToFollow.corners[Segment+2].y+CameraHeight,PathToFollow.corners[Segment+2].z);
			} else {
				// On the last segment the camera should end up facing the destination object, so a
				// fresh one-second HeadTurn eases it from the current rotation.
				NextPos = Destination.transform.position;
				FromRotation = Camera.main.transform.rotation;
				HeadTurn = new LinearTimer(1);
				HeadTurn.Start();
			}
			Ending = false;
			InterDistance = 1 - (Speed/SegmentDistance * 2);
			if (InterDistance < 0)InterDistance=0;
			
		}
		
		//camera position
		Vector3 		P = Vector3.Lerp(StartPos,EndPos,Pos);
		Camera.main.transform.position = P;
		
		//camera rotation
		if (HeadTurn!=null)
		{
			HeadTurn.Update();
			if (HeadTurn.State == Timer.TimerState.high)HeadTurn=null;
		}
		// Segment + 2 equal to the corner count marks the last segment, where the camera aims at
		// Destination itself rather than at the final corner.
		if (Segment +2 == PathToFollow.corners.Length) {
			Camera.main.transform.LookAt(Destination.transform,Camera.main.transform.up);
		} else {
			Vector3 E = PathToFollow.corners[Segment + 1];
			Camera.main.transform.LookAt(new Vector3(E.x,E.y+CameraHeight,E.z),Camera.main.transform.up);
		}
		if (HeadTurn!=null){
			// The LookAt above only computes the target rotation; while HeadTurn runs, the camera
			// is smoothstep-blended from FromRotation toward it.
			Camera.main.transform.rotation = Quaternion.Slerp(FromRotation,Camera.main.transform.rotation,Mathf.SmoothStep(0f,1f,HeadTurn.Percentage));
		} else if (Pos > InterDistance) {
			if (!Ending) {FromRotation = Camera.main.transform.rotation;Ending=true;}
			// Remaps Pos from [InterDistance, 1] to [0, 1]: with InterDistance 0.9 and Pos 0.95,
			// 0.05 * 10 = 0.5. Ending captures FromRotation once per segment, so the blend starts
			// where the turn began.
			float NewPos = ((Pos - InterDistance) * (1/(1-InterDistance)));
			Camera.main.transform.LookAt(NextPos,Camera.main.transform.up);
			Camera.main.transform.rotation = Quaternion.Slerp(FromRotation,Camera.main.transform.rotation,Mathf.SmoothStep(0f,1f,NewPos));
		} 
		// Drops the roll left over from LookAt and Slerp so the camera stays level.
		Vector3 E1 = Camera.main.transform.rotation.eulerAngles;
		Camera.main.transform.rotation = Quaternion.Euler(E1.x,E1.y,0);
	
	
	}
	
	//Quadratic Spline Solver
	Vector3 SplineSolver(Vector3 A,float AS, Vector3 B, float BS, float s) {
		float h1 = 2*(s*s*s) - 3*(s*s)+1;
		float h2 = -(2*(s*s*s)) + 3*(s*s);
		float h3 = s*s*s - 2*(s*s) + s;
		float h4 = s*s*s - s*s;
		Matrix4x4 M ;
		Vector3 P0 = A;
		Vector3 P1 = B;
		Vector3 T0,T1;
		
		M = Matrix4x4.TRS(Vector3.zero,Quaternion.identity, new Vector3(1f,1f,1f));
		
		T0 = new Vector3(1f,0,0) * AS;
		T1 = new Vector3(1f,0,0) * BS;
		
		
		return h1*P0 + h2*P1 + h3*T0 + h4*T1;	

	}
	
	
	/// <summary>
	/// Tries a direct path to the object's own position; failing that, retries GetPathTo on each
	/// parent in turn, marking Approx, and returns false once no parent is left.
	/// </summary>
	bool GetNearestPath(NavMeshPath NMP,GameObject go) {
		if (NavMesh.CalculatePath(Camera.main.transform.position, go.transform.position, 1, NMP)) {
			return true;
		}
		if (go.transform.parent != null) {
			Approx = true;
			return GetPathTo(NMP, go.transform.parent.gameObject);
		}
		return false;
	}
	
	//Check for viability of the path
	public bool GetPathTo(NavMeshPath NMP,GameObject go) {
		Distance = 0;
		NavMeshHit Hit ;
		// Samples the navigation mesh within 8 units of the object, mask 1, and plans from the
		// camera to that point.
		if (NavMesh.SamplePosition(go.transform.position,out Hit,8,1)) {

			if (NavMesh.CalculatePath(Camera.main.transform.position, Hit.position, 1, NMP)) {
				Distance = Hit.distance+1;
				return true;
			}
		}
		if (!GetNearestPath(NMP,go)) {
			
			return false;
		}
		return true;
	}
	
	
	public void Cancel() {
		CameraAndMovement.UnlockControl (this.gameObject);	
		Escapable.RemoveEscapable (this);
	}
	
	//Create the path from various sources.  First...does it exist, second, use approx, and 
	//third, what would the target be.
	public void CreatePath(GameObject Destination) {
		
		
		Approx = false;
		PathToFollow = new NavMeshPath();
		if (!GetPathTo(PathToFollow,Destination)) {
			Debug.LogError("Unable To Find Route!");
			PathToFollow = null;
			return;
		}
		
		CameraAndMovement.LockControl (this.gameObject);	
		Escapable.AddEscapable (this);
	}
	
	public void Escaped() {
		CameraAndMovement.UnlockControl (this.gameObject);	
		Escapable.RemoveEscapable (this);	
		Destroy (this);
	}	
}
