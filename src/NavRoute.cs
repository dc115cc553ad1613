/*
 * Draws a navigation route from the main camera to Destination as a scrolling line and turns the
 * camera toward its first leg. CreatePath plans the path with the same parent fallback as
 * FlyRoute, then builds a LineMarking object whose corners are raised by Offset, a sphere trigger
 * around Destination and a FadeObjectWhenTriggered that fades the line in and destroys it once the
 * camera enters the trigger. Update runs the 0.8-second smoothstep turn, then calls Tare. Escaped
 * and Cancel destroy the line and deregister.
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
public class NavRoute : MonoBehaviour, EscapableAction {

	LinearTimer 		Tmr;
	GameObject 			Obj;
	public GameObject	Target;
	Quaternion			FromRotation,ToRotation;
	public GameObject	Destination;
	public bool			Approx;
	float 				Distance;
	public Material		Indicator;
	//NavMeshPath
	NavMeshPath PathToFollow;
	
	public float		Offset = 0.01f;
	public float		TargetSize = 2f;
	// Use this for initialization
	void Start () {
		
		CreatePath(Destination);
	}
	
	// Update is called once per frame
	void Update () {
		if (Tmr !=null) {
			Tmr.Update();
			Camera.main.transform.rotation = 
				Quaternion.Slerp(FromRotation,ToRotation,Mathf.SmoothStep(0f,1f,Tmr.Percentage));
			if (Tmr.HasFinished) {
				Tmr=null;
				Camera.main.GetComponent<CameraAndMovement>().Tare();
			}
		}
		if (Obj!=null) {
			// Time.time % 1 wraps within [0, 1), scrolling the texture one full repeat per second.
			Obj.renderer.material.SetTextureOffset("_MainTex",new Vector2(0,-(Time.time %1)));
		}
	}
	
	//Route not found..use approximation methods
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
	
	
	public bool GetPathTo(NavMeshPath NMP,GameObject go) {
		Distance = 0;
		NavMeshHit Hit ;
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
		Destroy(Obj);	
		Escapable.RemoveEscapable (this);
	}
	
	//Create the path from various sources.  First...does it exist, second, use approx, and 
	//third, what would the target be.
	public void CreatePath(GameObject Destination) {
		
		
		Approx = false;
		PathToFollow = new NavMeshPath();
		if (!GetPathTo(PathToFollow,Destination)) {
			Debug.LogError("Unable To Find Route!");
			return;
		}
		
		Obj = new GameObject("Navigation Line Renderer");
		LineMarking VLr = Obj.AddComponent<LineMarking>();
		MeshRenderer MR = Obj.AddComponent<MeshRenderer>();
		MR.material =Indicator;
		MR.receiveShadows = false;
		MR.castShadows = false;
		// Obj stays at the origin, so the world-space corners and trigger centre serve directly as
		// local coordinates.
		Obj.transform.position = Vector3.zero;
		
		SphereCollider SC = Obj.AddComponent<SphereCollider>();
		SC.isTrigger = true;
		SC.radius = Distance;
		// Distance stays 0 when no sampled-point path succeeded; the radius then becomes twice the
		// largest bounds dimension, e.g. size (1, 3, 2) gives 6, or TargetSize without a renderer,
		// and an approximate route doubles 6 to 12.
		if (Distance == 0) {
			if (Destination.renderer !=null) {
				Vector3 Size = Destination.renderer.bounds.size;
				float MaxSize = Size.x;
				if (Size.y > MaxSize)MaxSize = Size.y;
				if (Size.z > MaxSize)MaxSize = Size.z;
				
				SC.radius = MaxSize*2;
			} else {
				SC.radius = TargetSize;
			}
		}
		
		if (Approx) SC.radius*=2;
		SC.center = Destination.transform.position;
		FadeObjectWhenTriggered FO = Obj.AddComponent<FadeObjectWhenTriggered>();
		FO.Target = Obj;

		Vector3[] P = new Vector3[PathToFollow.corners.Length];
		for (int i=0; i < PathToFollow.corners.Length ; i++) {
			P[i] = new Vector3(PathToFollow.corners[i].x,PathToFollow.corners[i].y+Offset ,PathToFollow.corners[i].z);
		}
		// Points are set right after AddComponent, before LineMarking.Start runs Generate, so the
		// mesh is built from them.
		VLr.Points = P;
		VLr.EndFacing = new Vector3(1,0,0);
		
		
		
		Tmr = new LinearTimer(0.8f);
		Tmr.Start();
		Tmr.Upwards();
		// LookAt only reads the rotation toward the first corner; the original is restored so
		// Update can ease between the two.
		FromRotation = Camera.main.transform.rotation;
		Camera.main.transform.LookAt(PathToFollow.corners[1]);
		ToRotation = Camera.main.transform.rotation;
		Camera.main.transform.rotation = FromRotation;
		
		Escapable.AddEscapable (this);
	}
	
	public void Escaped() {
		if (Obj !=null) {
			Destroy(Obj);	
		}
		Escapable.RemoveEscapable (this);	
	}	
}
