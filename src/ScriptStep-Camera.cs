/*
 * Moves the main camera (and older MoveTo objects) to a point near a named object. movecamera
 * places a helper object at the target's position plus a parsed offset, facing the target. It
 * hands that helper and the target to a MoveToWithFocus component on the camera, calls Go, and
 * finishes once the camera reaches the helper. Both mover components call
 * CameraAndMovement.Disable and StartControl when a move starts. When it ends, they restore look
 * or movement only if those calls reported it was on before.
 */
using UnityEngine;
using System;

public class movecamera : ScriptStep {
	
	/// <summary>
	/// Helper object the camera flies to. It is created on the first Begin, reused by later Begin
	/// calls while it exists, and destroyed in Cleanup.
	/// </summary>
	private GameObject CameraTarget;
	/// <summary>
	/// Camera pose captured in Begin. Reset puts it back only when the parent's CameraReturn is
	/// restore.
	/// </summary>
	private Vector3 OriginalCameraPos;
	private Quaternion OriginalCameraOrientation;
	private MoveToWithFocus MT;
	
	public string Target = string.Empty;
	/// <summary>
	/// Comma-separated x,y,z added to the target's position. It needs three numeric parts, or the
	/// parse or the indexing throws.
	/// </summary>
	public string Offset = "1,0,0";
	
	public override void Begin ()
	{
		// A missing target logs a warning and ends the step at once, leaving the camera where it
		// is.
		GameObject O = Parent.GetObjectByName(Target);
		if (O == null) {
			Debug.LogWarning("Instruction System: Camera Target Object Not Found");
			Finished();
			return;
		}
		if (CameraTarget == null) {
			CameraTarget = new GameObject("CameraTarget");
		}
		OriginalCameraPos = Camera.main.transform.position;
		OriginalCameraOrientation = Camera.main.transform.rotation;
		
		
		
		// OFFSET
		Vector3 OffsetPos = new Vector3(1,1,1);
		if (Offset != string.Empty) {
			// For example, "0,2,-3" puts the goal 2 units above and 3 behind the target along
			// world axes. An empty Offset keeps the fallback (1,1,1).
			string[] I = Offset.Split(new char[]{','});
			OffsetPos = new Vector3(float.Parse(I[0]),float.Parse(I[1]),float.Parse(I[2]));
		}
		
		
		Debug.Log ("Moving Camera...");
		// Reuses an existing mover on the camera, so repeated steps don't stack components.
		MT = Camera.main.GetComponent<MoveToWithFocus>();
		if (MT == null) {
			MT = Camera.main.gameObject.AddComponent<MoveToWithFocus>();
		}
		// The helper gives the destination. The target itself is what MoveToWithFocus keeps facing
		// each frame, while Skip copies the helper's rotation.
		CameraTarget.transform.position = O.transform.position + OffsetPos;
		CameraTarget.transform.LookAt(O.transform);
		MT.enabled = true;
		// Both transforms must be set before Go, which reads Target.position to size the move and
		// looks at LookAtTarget straight away.
		MT.Target = CameraTarget.transform;
		MT.LookAtTarget = O.transform;
		MT.Go();
		
		Debug.Log ("Starting Movement!");
	}
	
	public override void OnUpdate ()
	{
		// Unity's Vector3 == allows a tiny tolerance. The match comes when MoveToWithFocus reaches
		// DT = 1 and writes the helper's position.
		if (MT != null && Camera.main.transform.position == MT.Target.position) {
			Finished();
		}
	}
	
	public override void Skip ()
	{
		// Disabling the mover triggers its OnDisable, which restores input if a move was still
		// running.
		Camera.main.transform.position = MT.Target.position;
		Camera.main.transform.rotation = MT.Target.rotation;
		MT.enabled = false;
	}
	
	public override void Reset ()
	{
		if (Parent.CameraReturn == ScriptSystem.CameraOnFinish.restore) {
			Camera.main.transform.position = OriginalCameraPos;
			Camera.main.transform.rotation = OriginalCameraOrientation;
		}
	}
	
	public override void Cleanup ()
	{
		// In Unity a destroyed object compares equal to null, so a later Begin builds a fresh
		// helper.
		GameObject.Destroy(CameraTarget);
		base.Cleanup ();
	}
}

/// <summary>
/// Moves this object across the ground toward Target each frame. It slerps rotation by the share of
/// ground distance covered, then disables itself on arrival.
/// </summary>
public class MoveTo : MonoBehaviour {
	
	public GameObject NotifyWhenDone;
	public Transform Target;
	public float Speed = 5;
	public float RotarySpeed = 60;
	
	public bool ScaleRotationToDistance = true;
	public bool ScaleSpeedToDistance = true;
	
	public bool WasLookActive = true;
	public bool WasMovementActive = true;
	
	
	private Quaternion FromQuat;
	private float StartTime;
	private float TotalDistance = -1;
	/// <summary>
	/// True while idle. The first Update after enabling captures the start rotation, takes input
	/// control and clears it. Arrival sets it again so the next enable starts fresh.
	/// </summary>
	private bool MLActive = true;
	
	void Update () {
		if (MLActive) {
			WasLookActive = CameraAndMovement.Disable();
			
			WasMovementActive = CameraAndMovement.StartControl();
			Debug.Log("MoveTo Started: " + WasLookActive + " / " + WasMovementActive);
			
			MLActive = false;
			FromQuat = transform.localRotation;
			TotalDistance = -1;
		}
		
		
		
		// Only the horizontal gap counts. Height never drives the stepping or the progress until
		// the final snap copies the full position.
		Vector3 off = transform.position - Target.position;
		off.y = 0;
		float CurDistance = off.magnitude;
		
		// -1 marks "start distance not measured yet", filled on the first frame of each move.
		if (TotalDistance == -1) {
			TotalDistance = Mathf.Abs(CurDistance);
		}
		
		float S = Speed;
		// Speed becomes distance + 1 units per second. A 9-unit gap moves at 10 u/s and slows as
		// it closes.
		if (ScaleSpeedToDistance) {
			S = CurDistance + 1;
		}
		if (Mathf.Abs (CurDistance) > 0.01) {
			off.Normalize();
			off *= S;
			off *= Time.deltaTime;
			transform.localPosition -= off;
		}
		else {
			transform.position = Target.position;
		}
		// With TotalDistance 10 and CurDistance 4, DStep is 0.6, so the rotation is 60% of the way
		// from FromQuat to Target.rotation.
		float DStep  = (TotalDistance - CurDistance) / TotalDistance;
		
		
		// From 98% progress on, the rotation snaps and the move ends. It notifies, restores input,
		// re-arms and disables itself.
		if (DStep < 0.98f) {
			transform.rotation = Quaternion.Slerp (FromQuat,Target.rotation,DStep);
		}
		else {
			transform.rotation = Target.rotation;
			if (NotifyWhenDone != null) {
				// RequireReceiver makes Unity log an error when NotifyWhenDone has no
				// MoveToComplete handler.
				NotifyWhenDone.SendMessage("MoveToComplete",null,SendMessageOptions.RequireReceiver);
			}
			if (WasLookActive == true) CameraAndMovement.Enable();
			if (WasMovementActive == true) CameraAndMovement.EndControl();
			MLActive = true;
			this.enabled = false;
			/// If We Have Reached Our Destination, Restart Camera Physics
			
		}
	}
}

public class MoveToWithFocus : MonoBehaviour {

	public Transform Target, LookAtTarget;
	public float MinRange = 0.5f;
	
	/// <summary>
	/// -1 means no move is running. Update and OnDisable act only while it holds a start time.
	/// </summary>
	private float StartTime = -1;
	private float TotalTime;
	private Vector3 OriginPosition;
	private Quaternion InitialRotation;
	private Quaternion FinalRotation;
	private bool Rotating;
	
	private bool WasMovementEnabled = true;
	private bool WasLookEnabled = true;
	
	public float MovementSpeed = 2;
	
	/// <summary>
	/// Starts a move. It saves the input state, records the start pose, and points the main camera
	/// at LookAtTarget at once. Update then eases position and rotation.
	/// </summary>
	public void Go() {
	
		
		/// Initially We Want To Disable Input
		WasLookEnabled = true;
		WasMovementEnabled = true;
		
		
		WasLookEnabled = CameraAndMovement.Disable();
			
		WasMovementEnabled = CameraAndMovement.StartControl();
		
		
		
		OriginPosition = transform.position;
		InitialRotation = Camera.main.transform.rotation;
		Camera.main.transform.LookAt(LookAtTarget);
		Rotating = true;
		StartTime = Time.time;
		// Seconds for the move equal distance divided by MovementSpeed. For example, 6 units at
		// speed 2 takes 3 s.
		TotalTime = (Target.position - transform.position).magnitude / MovementSpeed;
	}
	
	/// <summary>
	/// Resetting StartTime here keeps OnDisable from restoring input a second time.
	/// </summary>
	private void Finish () {
		if (WasLookEnabled) CameraAndMovement.Enable();
		if (WasMovementEnabled) CameraAndMovement.EndControl();
		StartTime = -1;
	}
	
	// A move turned off before its end finishes as one that ends by itself.
	void OnDisable () {
		if (StartTime != -1) Finish();
	}
	
	private void Update () {
		if (StartTime != -1) {
			// At DT >= 1 the move finishes, but this frame still writes the position with DT
			// clamped to 1, landing exactly on Target.
			float DT = (Time.time - StartTime) / TotalTime;
			if (DT >= 1) {
				DT = 1;
				Finish();
			}
			// Per-axis SmoothStep eases in and out along the path.
			transform.position = new Vector3(Mathf.SmoothStep(OriginPosition.x,Target.position.x,DT),Mathf.SmoothStep(OriginPosition.y,Target.position.y,DT),Mathf.SmoothStep(OriginPosition.z,Target.position.z,DT));	
			Vector3 Delta = transform.position - LookAtTarget.position;
			float Dist = Delta.magnitude;
			// Pushes the camera out to exactly MinRange along the same line. Dist 0.25 with
			// MinRange 0.5 gives Factor 2, doubling the offset.
			if (Dist < MinRange) {
				float Factor = MinRange / Dist;
				transform.position -= Delta;
				transform.position += Delta * Factor;
			}
			transform.LookAt(LookAtTarget);
			// Recomputed every frame because the facing direction changes as the camera moves.
			FinalRotation = transform.rotation;
			if (Rotating) {
				// Elapsed seconds feed SmoothStep directly, so the turn blends over the first
				// second whatever TotalTime is. After that it yields FinalRotation.
				float RotationPercent =  Mathf.SmoothStep(0,1,Time.time - StartTime);
				if (RotationPercent > 1) {
					Camera.main.transform.rotation = FinalRotation;
					Rotating = false;
				}
				Camera.main.transform.rotation = Quaternion.Slerp(InitialRotation,FinalRotation,RotationPercent);
			}
		}
	}
}
