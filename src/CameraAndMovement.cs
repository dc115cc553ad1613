/*
 * Drives a first-person camera: each Update turns the transform from mouse or touch input and
 * hands a direction vector to the CharacterMotor on the same object. The static helpers reach the
 * controller through Camera.main, so that camera must carry this component. The static Active flag
 * gates both Update and OnGUI. ControlLocks tracks objects that have taken control and keeps the
 * motor disabled while any remain, while UILocks only feeds isUIActive. In Touchscreen2 mode OnGUI
 * lays out the on-screen movement pad whose rects Update tests touches against, and Deadzones are
 * cleared in each LateUpdate, so callers must add them again every frame.
 */
using UnityEngine;

using System.Collections.Generic;

[AddComponentMenu("Camera-Control/iiiSite Camera Control")]
public class CameraAndMovement : MonoBehaviour
{


    private class DeadZone {
        public Rect Zone = new Rect();
        public int ID;
        public bool Set = false;
    }

    /// <summary>
    /// Chooses which mouse axes turn the view in the two mouse modes; the touch modes ignore it.
    /// </summary>
    public RotationAxes axes = RotationAxes.MouseXAndY;
    public Texture2D MoveOverlayTexture;
    /// <summary>
    /// With any value but never, Tab shows and hides the cursor; always also ties the cursor to
    /// EnableMovement and DisableMovement, and whenlocked ties it to the first and last control
    /// lock.
    /// </summary>
    public MouseCursorState AutoMouseCursor;
    public AnimationClip UIAnimation;
    public bool FlightMode = false;

    public ControlMethod Mode = ControlMethod.MouseMove;
    /// <summary>
    /// Screen rects where a left click does not start turning in MouseClick mode; the list is
    /// emptied in every LateUpdate.
    /// </summary>
    List<UnityEngine.Rect> Deadzones=new List<Rect>();

    [HideInInspector]
    public bool Convertible = false;

    /// <summary>
    /// Touch gain per pixel, x for yaw and y for pitch or forward drag; the path that treats
    /// touches arriving as mouse moves halves both.
    /// </summary>
    public Vector2 TouchSensitivity = new Vector2(1f, 0.5f);
    public Vector2 MouseSensitivity = new Vector2(8f, 8f);
    public float TouchMovementSensitivity = 4.0f;
    public float MovementSensitivity = 1.0f;

    CharacterMotor motor;

    public enum ControlMethod
    {
        MouseMove,
        MouseClick,
        Touchscreen1,
        Touchscreen2
    }

    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }

    public enum MouseCursorState
    {
        always,
        never,
        ontab,
        whenlocked
    }

    /// <summary>
    /// Pitch in degrees, positive when looking up and kept between minimumY and maximumY; the
    /// turning code writes its negative to the transform's x angle.
    /// </summary>
    private float rotationY = 0.0f;
    public bool Movement = true;

    /// <summary>
    /// Shared by every instance; false stops Update right after the Tab check and hides the OnGUI
    /// pad.
    /// </summary>
    public static bool Active = true;


    public bool Turning = true;
    /// <summary>
    /// Objects currently holding control; duplicates are ignored, and control returns when the list
    /// empties.
    /// </summary>
    List<GameObject> ControlLocks = new List<GameObject>();
    List<GameObject> UILocks = new List<GameObject>();

    float minimumY = -60f;
    float maximumY = 60f;

    /// <summary>
    /// Records the rect on the main camera's controller, in every mode.
    /// </summary>
    public static void BlockoutRect(Rect Rct)
    {
        CameraAndMovement NCam = Camera.main.GetComponent<CameraAndMovement>();
        NCam.Deadzones.Add(Rct);
    }

    /// <summary>
    /// True when the point lies outside every dead zone, and so also when none are set.
    /// </summary>
    public bool CheckBlockout(Vector2 V)
    {
        foreach (Rect R in Deadzones)
        {
            if (R.Contains(V))
                return false;
        }
        return true;
    }

    public void Blockout(Rect Rct)
    {

        Deadzones.Add(Rct);
    }
    
    public static bool isUIActive()
    {
        CameraAndMovement NCam = Camera.main.GetComponent<CameraAndMovement>();

        if (NCam.UILocks.Count > 0)
            return true;
        return false;
    }

    /// <summary>
    /// Returns the previous Active value. Tare runs only when the camera was inactive, so pitch and
    /// pointer origin are reloaded and the view does not jump by movement made while inactive.
    /// </summary>
    public static bool Enable()
    {
        CameraAndMovement NCam = Camera.main.GetComponent<CameraAndMovement>();
        bool pState = CameraAndMovement.Active;
        NCam.enabled=true;
        NCam.EnableMovement();
        if (pState == false)
            NCam.Tare();
        return pState;
    }
    /// <summary>
    /// Returns the previous Active value.
    /// </summary>
    public static bool Disable()
    {
        CameraAndMovement NCam = Camera.main.GetComponent<CameraAndMovement>();
        bool pState = CameraAndMovement.Active;
        NCam.DisableMovement();
        return pState;
    }

    public static bool ShowCursor()
    {
        Screen.showCursor = true;
        return Disable();
    }
    public static bool HideCursor()
    {
        Screen.showCursor = false;
        return Enable();
    }

    /// <summary>
    /// Adding a lock that is already held leaves the list unchanged; whenever the list holds
    /// exactly one lock after this call, StartControl stops the motor and blocks turning.
    /// </summary>
    public static void LockControl(GameObject G)
    {
        CameraAndMovement NCam = Camera.main.GetComponent<CameraAndMovement>();
        if (!NCam.ControlLocks.Contains(G))
            NCam.ControlLocks.Add(G);
        if (NCam.ControlLocks.Count == 1)
        {
            // If this is the first lock applied, lock control
            if (NCam.AutoMouseCursor == MouseCursorState.whenlocked)
                Screen.showCursor = true;
            CameraAndMovement.StartControl();


        }

    }
    /// <summary>
    /// Removing a lock that is not held is harmless; once none remain, EndControl gives control
    /// back.
    /// </summary>
    public static void UnlockControl(GameObject G)
    {
        CameraAndMovement NCam = Camera.main.GetComponent<CameraAndMovement>();
        // Remove the lock and check to see if this is the last one
        NCam.ControlLocks.Remove(G);
        if (NCam.ControlLocks.Count == 0)
        {
            // If count is 0, unlock controls
          
            if (NCam.AutoMouseCursor == MouseCursorState.whenlocked)
                Screen.showCursor = false;
            CameraAndMovement.EndControl();
        }

        NCam.Tare(); // No matter what this is, tare camera to prevent snapping
    }


    public static void UILock(GameObject G) {
        CameraAndMovement NCam = Camera.main.GetComponent<CameraAndMovement>();
        if (!NCam.UILocks.Contains(G))
            NCam.UILocks.Add(G);
    }

    public static void UIUnlock(GameObject G) {
        Camera.main.GetComponent<CameraAndMovement>().UILocks.Remove(G);
    }


    /// <summary>
    /// Returns the motor's earlier enabled state, or true when there is no motor. Zeroing the
    /// velocity first means the motor holds no speed when it is enabled again.
    /// </summary>
    public static bool StartControl()
    {
        bool pState = true;

        CharacterMotor motor = Camera.main.GetComponent<CharacterMotor>();
        if (motor != null)
        {

            pState = motor.enabled;
            motor.SetVelocity(Vector3.zero);
            motor.enabled = false;

            
        }

        CharacterController control = Camera.main.GetComponent<CharacterController>();
        if (control != null) {
            control.enabled = false;
        }

        CameraAndMovement NCam = Camera.main.GetComponent<CameraAndMovement>();
        NCam.Movement = false;
        NCam.Turning = false;

        return pState;
    }

    public static bool EndControl()
    {
        bool pState = true;

        CharacterMotor motor =  Camera.main.GetComponent<CharacterMotor>();
        if (motor != null)
        {

            pState = motor.enabled;
            motor.enabled = true;


            
        }

        CharacterController control =  Camera.main.GetComponent<CharacterController>();


        if (control != null)
        {
            control.enabled = true;
        }

        CameraAndMovement NCam = Camera.main.GetComponent<CameraAndMovement>();
        NCam.Movement = true;

        // In MouseClick mode turning stays off here, since it is switched on only while the left
        // button is held.
        if (NCam.Mode != ControlMethod.MouseClick)
        {

            NCam.Turning = true;
        }

        return pState;
    }

    /// <summary>
    /// Uses the motor cached in Start; flight sets gravity to 0 and turns flying on, and leaving it
    /// restores gravity 10.
    /// </summary>
    public void ToggleFlight() {
        if (this.FlightMode == true)
        {
            this.FlightMode = false;
            motor.movement.gravity = 10;
            motor.flying = false;
            
        }
        else {
            this.FlightMode = true;
            motor.movement.gravity = 0;
            motor.flying = true;
        }

    }

    /// <summary>
    /// Runs after every Update, so dead zones added later in the frame, such as during OnGUI, are
    /// tested by the next frame's Update and then dropped.
    /// </summary>
    void LateUpdate()
    {
        Deadzones.Clear();
    }

    /// <summary>
    /// Finger ids of the movement and look touches; -1 means no finger is assigned.
    /// </summary>
    int MovementTouchID = -1;
    int RotationTouchID = -1;
    /// <summary>
    /// Pad rects in GUI space with the origin at the top left, rebuilt by OnGUI in Touchscreen2
    /// mode; until then they are empty and match no touch.
    /// </summary>
    Rect ClipRegion = new Rect(0, 0, 0, 0);
    Rect UpRegion = new Rect(0, 0, 0, 0);
    Rect DownRegion = new Rect(0, 0, 0, 0);
    Rect LeftRegion = new Rect(0, 0, 0, 0);
    Rect RightRegion = new Rect(0, 0, 0, 0);
    int MoveFingerID = -1;
    /// <summary>
    /// Set to true once touch input is seen arriving as mouse movement, or on mobile; nothing here
    /// sets it back to false.
    /// </summary>
    public bool UsingTouchControls;

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            ToggleFlight();
        }
       

        // In MouseClick mode Tab toggles the side menu instead of pausing the camera.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (Mode == ControlMethod.MouseClick)
            {
                SideSlideMenu SMenu = Camera.main.GetComponent<SideSlideMenu>();
                if (SMenu != null)
                    SMenu.Toggle();
            }
            else
            {
                if (Active == true)
                {
                    Active = false;
                    if (AutoMouseCursor != MouseCursorState.never)
                        Screen.showCursor = true;

                    // Unbind lockout stuff..
                    CharacterMotor motor = GetComponent<CharacterMotor>();
                    // Clearing the motor's input and velocity stops the body at once, because the
                    // early return below keeps Update from writing a new direction.
                    if(motor != null) {
                        motor.SetVelocity(Vector3.zero);
                        motor.inputMoveDirection=Vector3.zero;
                    }
                }
                else
                {
                    Active = true;
                    // Resetting the origin keeps the touch-as-mouse path from treating pointer
                    // travel made while paused as a drag.
                    MovementTouchOrigin = Input.mousePosition;
                    if (AutoMouseCursor != MouseCursorState.never)
                        Screen.showCursor = false;
                }
            }
        }


        if (Active == false)
        {
            return;
        }

        if (Mode == ControlMethod.MouseClick)
        {

            // A press outside every dead zone starts turning and hides the cursor; releasing the
            // button stops turning.
            if (Input.GetMouseButtonDown(0))
            {
                bool okay = true;
                foreach (Rect R in Deadzones)
                {
                    if (R.Contains(Input.mousePosition))
                    {
                        okay = false;
                        break;
                    }
                }

                if (okay == true)
                {
                    Screen.showCursor = false;
                    Turning = true;
                    MovementTouchOrigin = Input.mousePosition;
                }

            }
            if (Input.GetMouseButtonUp(0))
            {
                if (Turning)
                {
                    Turning = false;
                    Screen.showCursor = true;
                }
            }

        }



        // Keyboard or stick movement; the touch modes add MovementVector to it further down.
        Vector3 Direction = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        

        if (Turning)
        {


            if (Mode == ControlMethod.MouseMove || Mode == ControlMethod.MouseClick)
            {


                if (axes == RotationAxes.MouseXAndY)
                {
                    // Keep this - its for checking if touch inputs being converted to mouse inputs are sending any updates
                    if (Input.GetAxis("Mouse X") == 0 && Input.GetAxis("Mouse Y") == 0)
                    {
                        // If the mouse axes report nothing but the pointer moved a pixel or more
                        // since the last frame, the input is taken to be touches translated into
                        // mouse positions.
                        Vector2 Delta = MovementTouchOrigin - (Vector2)Input.mousePosition;
                        if (Delta.magnitude >= 1)
                        {
                            UsingTouchControls = true;
                        }
                    }

                    if (UsingTouchControls == true)
                    {
                        // Touch inputs being translated to mouse movements cause an amplification issue
                        // For every pixel moved by the player, they jump around 4-5 pixels on a high
                        // resolution display.  Apply a multiplier to offset this.  It makes the movements
                        // more sluggish though.
                        float rotationX = transform.localEulerAngles.y + (MovementTouchOrigin.x - Input.mousePosition.x) * (TouchSensitivity.x / 2f);
                        // Example with the default gains: dragging 10 pixels down gives 10 times
                        // 0.25 times 8 and raises rotationY by 20 degrees, while 10 pixels left
                        // adds 10 times 0.5, which is 5 degrees of yaw.
                        rotationY += (MovementTouchOrigin.y - Input.mousePosition.y) * (TouchSensitivity.y / 2f) * MouseSensitivity.y;
                        // Clamped to the range -60 to 60 degrees.
                        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
                        transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
                        MovementTouchOrigin = Input.mousePosition; // Force Tare
                    }
                    else
                    {
                        float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * MouseSensitivity.x;
                        rotationY += Input.GetAxis("Mouse Y") * MouseSensitivity.y;
                        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
                        transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
                    }

                    MovementTouchOrigin = Input.mousePosition; // Update this regardless, if we're bound to mouse inputs, this isn't used
                }
                else if (axes == RotationAxes.MouseX)
                {
                    // MouseX mode turns only the yaw; MouseY mode below turns only the pitch.
                    transform.Rotate(0, Input.GetAxis("Mouse X") * MouseSensitivity.x, 0);
                }
                else
                {
                    rotationY += Input.GetAxis("Mouse Y") * MouseSensitivity.y;
                    rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                    transform.localEulerAngles = new Vector3(-rotationY,
                    transform.localEulerAngles.y, 0);
                }
            }

        }
        foreach (Touch touch in Input.touches)
        {
            if (Mode == ControlMethod.Touchscreen1)
            {
                // In Touchscreen1 the first finger down steers and moves and the second one
                // pitches; further fingers are ignored until one of these is freed.
                if (touch.phase == TouchPhase.Began)
                {
                    if (MovementTouchID == -1)
                    {
                        MovementTouchID = touch.fingerId;
                        MovementTouchOrigin = touch.position;
                        // RotationBase keeps the yaw at touch start, because the yaw is then set
                        // from the total drag rather than summed frame by frame.
                        RotationBase =  transform.localEulerAngles.y;

                    }
                    else if (RotationTouchID == -1)
                    {
                        RotationTouchID = touch.fingerId;
                        RotationTouchOrigin = touch.position;

                    }
                }

                if (touch.phase == TouchPhase.Canceled)
                {
                    if (touch.fingerId == MovementTouchID)
                    {
                        // A cancelled movement touch drops its state but keeps the current
                        // heading, unlike the Ended case below.
                        MovementTouchID = -1;
                        RotationBase = 0;
                        MovementTouchOrigin = Vector2.zero;
                        MovementVector = Vector3.zero;

                    }

                    if (touch.fingerId == RotationTouchID)
                    {
                        RotationTouchID = -1;
                        RotationTouchOrigin = Vector3.zero;

                    }
                }

                if (touch.phase == TouchPhase.Ended)
                {
                    if (touch.fingerId == MovementTouchID)
                    {
                        MovementTouchID = -1;
                        // Releasing the movement finger sets the heading back to the yaw held when
                        // that finger went down and levels the pitch.
                        transform.localEulerAngles = new Vector3(0, RotationBase, 0);
                        RotationBase = 0;
                        MovementTouchOrigin = Vector2.zero;
                        MovementVector = Vector3.zero;
                    }

                    if (touch.fingerId == RotationTouchID)
                    {
                        RotationTouchID = -1;
                        RotationTouchOrigin = Vector3.zero;

                    }
                }

                if (touch.phase == TouchPhase.Moved)
                {
                    if (touch.fingerId == MovementTouchID)
                    {
                        // Example: with sensitivity 1, a finger 30 pixels right of where it landed
                        // yaws 30 degrees from RotationBase.
                        float RotationDelta = ((touch.position - MovementTouchOrigin).x*TouchSensitivity.x);
                        

                        float y = RotationBase + RotationDelta;
                        transform.localEulerAngles = new Vector3(-rotationY, y, 0f);

                        // Vertical Movement
                        
                        float VertDelta = (touch.position.y - MovementTouchOrigin.y) * TouchSensitivity.y;
                       
                        if (VertDelta > 0)
                        {
                            VertDelta -= (10 / TouchSensitivity.y);
                            if (VertDelta < 0)
                                VertDelta = 0;
                        }
                        else if (VertDelta < 0)
                        {
                            VertDelta += (10 / TouchSensitivity.y);
                            if (VertDelta > 0)
                                VertDelta = 0;
                        }

                        if (VertDelta > 0)
                        {
                            VertDelta = Mathf.Sqrt(VertDelta);
                        }
                        else {
                            VertDelta = -Mathf.Sqrt(Mathf.Abs(VertDelta));
                        }
                        

                        MovementVector = new Vector3(0, 0, VertDelta);
                      
                       
                                if (Movement == true)
                                {
                                    motor.inputMoveDirection = transform.rotation * Direction;

                                }

                         
                    }
                    if (Turning == true && touch.fingerId == RotationTouchID)
                    {
                        // Pitch is the absolute vertical distance from where the second finger
                        // landed, so 200 pixels up at 0.5 gives 100, which is clamped to 60.
                        float VertDelta = (touch.position.y - RotationTouchOrigin.y) * TouchSensitivity.y;

                        rotationY = VertDelta;

                        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
                        transform.localEulerAngles = new Vector3(-rotationY,
                        transform.localEulerAngles.y, 0);


                    }
                }

            }

            if (Mode == ControlMethod.Touchscreen2)
            {
                // Convert to inverted OnGUI space
                Vector2 Position = touch.position;
                // Touch y counts up from the bottom while GUI rects count down from the top, so y
                // is flipped before testing against the pad.
                Position.y = Screen.height-touch.position.y;

                if (Within(Position, ClipRegion))
                {
                    // Ended or cancelled touches on the pad are skipped, so their direction lapses
                    // once OnGUI zeroes MovementVector.
                    if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                        continue;

                    // Each pad arrow sets a fixed input of 0.8; the first matching arrow in this
                    // order wins.
                    if (Within(Position, UpRegion))
                    {
                        MovementVector = new Vector3(0, 0, 0.8f);
                    }
                    else if (Within(Position, DownRegion))
                    {
                        MovementVector = new Vector3(0, 0, -0.8f);
                    }
                    else if (Within(Position, LeftRegion))
                    {
                        MovementVector = new Vector3(-0.8f, 0, 0);
                    }
                    else if (Within(Position, RightRegion))
                    {
                        MovementVector = new Vector3(0.8f, 0, 0);
                    }
                }
                else {
                    // This is not in a movement region

                    if (touch.phase == TouchPhase.Began && MovementTouchID == -1)
                    {
                        MovementTouchID = touch.fingerId;
                        MovementTouchOrigin = touch.position;
                        RotationBase = transform.localEulerAngles.y;
                    }

                    if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                    {
                        if (touch.fingerId == MovementTouchID)
                        {
                            MovementTouchID = -1;
                        }
                    }

                    if (Turning == true && touch.phase == TouchPhase.Moved && touch.fingerId == MovementTouchID)
                    {
                       

                        // Uses the per-frame delta, so dragging right turns left and dragging up
                        // pitches down.
                        float HorRotation = transform.localEulerAngles.y - touch.deltaPosition.x * TouchSensitivity.x;
                        rotationY -= touch.deltaPosition.y * TouchSensitivity.y;
                        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
                        // As in the other modes, the x angle is minus the pitch.
                        transform.localEulerAngles = new Vector3(-rotationY, HorRotation, 0);
                    }
                }
            }
        }

        // Shapes the combined input: normalise it, cap its length at 1, then square that length.
        // (1,0,1) has length 1.41 and ends as (0.71,0,0.71), while a half-length input ends at
        // quarter length.
        Direction += MovementVector;
        if (Direction != Vector3.zero)
        {
            float directionLength = Direction.magnitude;
            Direction /= directionLength;
            directionLength = Mathf.Min(1, directionLength);
            directionLength *= directionLength;
            Direction *= directionLength;
          
        }

        if (Movement == true)
         {
             // The input is rotated by the full camera rotation, pitch included, and scaled by
             // MovementSensitivity; this needs the motor found in Start.
             motor.inputMoveDirection = transform.rotation * (Direction * MovementSensitivity);
         }
     }

    /// <summary>
    /// Left and top edges count as inside; right and bottom edges do not.
    /// </summary>
    bool Within(Vector2 position,Rect Region) {
        if (position.x >= Region.x && position.x < Region.x + Region.width)
        {
            if (position.y >= Region.y && position.y < Region.y + Region.height)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reloads pitch from the transform, whose x angle is minus the pitch. Angles above 180 are
    /// folded, so 350 becomes a pitch of 10 (looking up) and 30 a pitch of -30 (looking down).
    /// The pointer's position becomes the origin of the next turn.
    /// </summary>
    public void Tare() {
        rotationY = -transform.localEulerAngles.x;
        MovementTouchOrigin = Input.mousePosition;

        if (rotationY < -180)
        {
            rotationY += 360;
        }

        

    }

    void Start()
    {
        // Make the rigid body not change rotation
        if (rigidbody)
            rigidbody.freezeRotation = true;

        motor = GetComponent<CharacterMotor>();
        CameraAndMovement.Active = true; // It is active
        MovementTouchOrigin = Input.mousePosition;


        // On iOS and Android the mode is forced to Touchscreen2, whatever the Inspector holds.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            Mode = ControlMethod.Touchscreen2;
            UsingTouchControls = true;
        }

        // MouseClick starts with turning off until the left button is pressed.
        if (Mode == ControlMethod.MouseClick)
        {
            Turning = false;
        }


    }

    public void EnableMovement()
    {
        Debug.Log("Enabling Camera Movement");
        // Of the cursor settings, only always is tied to enabling and disabling.
        if (AutoMouseCursor == MouseCursorState.always)
        {
            Screen.showCursor = false;
        }
        CameraAndMovement.Active = true;
    }

    public void DisableMovement()
    {
        Debug.Log("Disabling Camera Movement...");
        if (AutoMouseCursor == MouseCursorState.always)
        {
            Screen.showCursor = true;
        }
        CharacterMotor motor = GetComponent<CharacterMotor>();
        if (motor != null)
        {
            motor.SetVelocity(Vector3.zero);
            motor.inputMoveDirection = Vector3.zero;
        }
        CameraAndMovement.Active = false;
    }


    



    /// <summary>
    /// Pointer or touch position that a drag is measured from; the mouse and touch paths share it,
    /// and Tare resets it.
    /// </summary>
    Vector2 MovementTouchOrigin;
    /// <summary>
    /// Extra input from touches, added to the keyboard direction in Update; OnGUI zeroes it in
    /// Touchscreen2 mode.
    /// </summary>
    Vector3 MovementVector;
    Vector2 RotationTouchOrigin;
    /// <summary>
    /// Yaw at the moment the movement finger went down.
    /// </summary>
    float RotationBase = 0;

    public void OnGUI()
    {
        if (Active == false)
            return;
        if (Movement == false)
            return;

        if (Mode == ControlMethod.Touchscreen2)
        {

            // Integer division: both screen sizes are ints, so the ratio is truncated, and held at
            // 1 or more so a portrait screen keeps its pads. Example: 1920/1080 gives 1.
            float Ratio = Mathf.Max(1, Screen.width / Screen.height);

            // Screen.height / 6 is integer division too. At 1920 by 1080 this gives Zone 180, XMod
            // 90, YMod 45, Inset 135 and TotalW 360. The pad is then the 360-pixel square at
            // (10,710), with Up at (145,710,90,135), Down at (145,935,90,135), Left at
            // (10,845,135,90) and Right at (235,845,135,90).
            float Zone = Screen.height / 6;
            float XMod = Zone / 2;
            float YMod = XMod / 2;


            float Inset = Zone - YMod;
            float TotalW = Zone * 2;

            GUI.color = new Color(1, 1, 1, 0.5f);// Moderate Opactiy


            ClipRegion = new Rect(10, Screen.height - (Zone * 2 + 10), Zone * 2, Zone * 2 * Ratio);
            GUI.DrawTexture(ClipRegion, MoveOverlayTexture);

            // Cleared on every GUI pass, so a pad press moves the body only while Update keeps
            // seeing it.
            MovementVector = Vector3.zero;


            // Define the boxes regions for ease of testing
            UpRegion = new Rect(10 + Inset * Ratio, Screen.height - (TotalW + 10), XMod * Ratio, XMod * 1.5f);
            DownRegion = new Rect(10 + Inset * Ratio, Screen.height - (10 + XMod * 1.5f), XMod * Ratio, XMod * 1.5f);
            LeftRegion = new Rect(10, Screen.height - (TotalW / 2 + YMod + 10), XMod * 1.5f * Ratio, XMod);
            RightRegion = new Rect(10 + TotalW * Ratio - XMod * Ratio * 1.5f, Screen.height - (TotalW / 2 + YMod + 10), XMod * 1.5f * Ratio, XMod);
        }
    }



}
