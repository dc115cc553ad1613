using UnityEngine;

/// <summary>
/// Captures a set of Shots screenshots from positions evenly spaced between two eye points, all
/// aimed at a movable centre sphere.
/// </summary>
public class LenticularSnapshot : MonoBehaviour {
	public string Folder = @"c:\dell\";
	public string FileName = string.Empty;
	private int SnapSequence = 0;


    public float FocusPoint = 5.0f;
    public float EyeDistance = 0.5f;

    private Vector3 OriginalPos;
    private Quaternion OriginalRot;

    private GameObject Center;

    private Vector3 From, To;

    /// <summary>
    /// -2 means idle, -1 means placing the focus point, and 0 or more is the index of the next shot
    /// to capture.
    /// </summary>
    private int SnapNumber = -2;
    public int Shots=12;
    // Use this for initialization
    void Start () {
        OriginalPos = Camera.main.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        // A shot was captured last frame; the camera moves on only now, since the image is taken
        // at the end of the frame.
        if (SnapNumber >= 0)
        {
            NextSnapshot();
        }
		if (Input.GetKeyDown(KeyCode.F1))
		{
			
			// The second argument is the supersize factor, so the image is six times the screen
			// resolution.
			Application.CaptureScreenshot(Folder + "snapshot" + SnapSequence + ".png", 6);
			SnapSequence++;
		}        
        if (Input.GetKeyDown(KeyCode.F10))
        {
            if (SnapNumber==-2)
            {
                StartSnapshot(); // take lenticular-ready snapshot set!
            }
            else
            {
                NextSnapshot();// move to next position
            }
        }
        if (SnapNumber == -1)
        {
            float scroll = Input.GetAxis("Mouse ScrollWheel"); // scroll mouse to move focus point
            if (scroll != 0.0f)
            {
                FocusPoint += scroll;
                Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));

                Vector3 pos = ray.GetPoint(FocusPoint);
                Center.transform.position = pos;
            }
            if (Input.GetMouseButtonDown(0)) // press mouse button to take snapshots
            {
                NextSnapshot();
            }
        }
        // One shot is captured every frame until the set is done.
        if (SnapNumber >= 0)
        {
            string ShotFile = Folder;
            // Ensures a trailing backslash before the name is added; an empty Folder would throw
            // here.
            if (ShotFile[ShotFile.Length - 1] != '\\')
            {
                ShotFile = ShotFile + "\\";
            }
            if (FileName != string.Empty)
            {
                ShotFile += FileName;
            }
            else
            {
                ShotFile += Application.loadedLevelName;
            }
            ShotFile += "-";
            // Pads to two digits, so shot index 8 gives "-09" and index 9 gives "-10".
            if (SnapNumber < 9) ShotFile += "0";
            ShotFile = ShotFile + (SnapNumber+1);
            ShotFile += ".png";
            Application.CaptureScreenshot(ShotFile,2);
            // The move to the next position follows at the start of the next frame.
        }
	}


    private void NextSnapshot()
    {
        // The sphere is hidden so it does not appear in the captured images.
        Center.renderer.enabled = false;
       
        SnapNumber++;
        // After the last shot the sphere is destroyed, control is unlocked and the camera pose
        // restored.
        if (SnapNumber>=Shots)
        {

            SnapNumber = -2;
            Destroy(Center);
            CameraAndMovement.UnlockControl(gameObject);
            CameraAndMovement.UIUnlock(gameObject);
            Camera.main.transform.position = OriginalPos;
            Camera.main.transform.rotation = OriginalRot;                     
            return;
        }
        // Index over Shots-1 puts the first shot at From and the last at To; with Shots of 12 the
        // step is 1/11. Shots of 1 divides by zero.
        Camera.main.transform.position = Vector3.Lerp(From, To, (float)SnapNumber / (Shots-1));
        Camera.main.transform.LookAt(Center.transform);
    }

    private void StartSnapshot()
    {
        Debug.Log("Taking Snapshot!");
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));

        Vector3 pos = ray.GetPoint(FocusPoint);

        Center = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        Center.transform.position = pos;
        Center.name = "Camera Transform Center Point";
        OriginalPos = Camera.main.transform.position;
        // get our two snapshot locations from current pos

        OriginalRot = Camera.main.transform.rotation;
        Quaternion OldRot = Camera.main.transform.rotation;
        // Turning the camera 90 degrees each way and stepping half of EyeDistance along the view
        // ray gives left and right points EyeDistance apart.
        Camera.main.transform.Rotate(0, -90, 0);
				



        ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        From = ray.GetPoint(EyeDistance / 2.0f);
        // The pose is reset after each probe so the second turn starts from the original rotation.
        Camera.main.transform.rotation = OriginalRot;
        Camera.main.transform.position = OriginalPos;
        Camera.main.transform.Rotate(0, 90, 0);
        ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        To = ray.GetPoint(EyeDistance / 2.0f);

        Camera.main.transform.rotation = OriginalRot;
        Camera.main.transform.position = OriginalPos;

        // now move center and take snapshot
        SnapNumber = -1;
        CameraAndMovement.LockControl(gameObject);
        CameraAndMovement.UILock(gameObject);
    }
}
