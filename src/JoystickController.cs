/*
 * Drives the pose editor each frame, where a held touch or click selects a joint, turns the
 * joystick for the selected joint, or orbits the camera. Outside the tutorial, Update applies the
 * pinch, and the first action of a press wins: once orbiting starts, picking a joint or the
 * joystick stops until release, and releasing clears every mode. On first run Update hands over to
 * a tutorial state machine that advances through move, zoom, transition, pick and joystick steps
 * by measured input. It then waits on PoseStore events for the photo and the share, saves that the
 * tutorial is done and enables the canvas.
 */
using UnityEngine;

public class JoystickController : MonoBehaviour {

    public delegate void OnTutorialCompletedDelegate();
    public event OnTutorialCompletedDelegate OnTutorialCompleted;

    private CameraMove cameraMove;

    public Joystick joystick;
	public LayerMask raycastLayer;

	public PoseControl poseControl;
	public LayerMask raycastLayerCC;

	public Camera cameraMain;
	public Transform player;

    public CanvasPoseEditor canvasPoseEditor;
    private bool _joystickActive;
	private bool _controlActive;
    private bool _onMove;

	/// <summary>
	/// This is the camera on this object and is used for the joystick ray; picking a joint uses
	/// Camera.main instead.
	/// </summary>
	private Camera camera;
	
	private RaycastHit raycastHit;
	private CC_Control _selectedCC;

    TutorialState tutorialState;
    private Vector2 initialPosition;

    private float editorTime;
    private float distance;
    /// <summary>
    /// cap is reused by each tutorial state: first as the highest field of view allowed, then as
    /// the transition's progress from 0 to 1, then as the summed joystick drag distance.
    /// </summary>
    private float cap = 60;

    void Start()
    {
		camera = GetComponent<Camera>();

		cameraMove = new CameraMove(cameraMain, player);

        // On first run the controller subscribes to PoseStore so that the photo and share steps
        // can finish the tutorial; otherwise the canvas is enabled at once.
        if (Blackboard.Instance.saveData.firsTimePoseEditor)
        {
            tutorialState = TutorialState.Move;

            GetComponent<PoseStore>().OnLoaded += PhotoReady;
            GetComponent<PoseStore>().OnSharedOrNot += SharedOrNot;
            OnTutorialCompleted += TutorialCompleted;
            canvasPoseEditor.tuto.gameObject.SetActive(true);
		}
        else
        {
            TutorialCompleted();
        }
	}

    void TutorialCompleted()
    {
        // Enabling the canvas runs its OnEnable, which shows the background and hides the tutorial
        // panels.
        canvasPoseEditor.enabled = true;
        OnTutorialCompleted -= TutorialCompleted;
    }

    void UpdateTutorial()
    {
        switch (tutorialState)
        {
            case TutorialState.Move:
                MoveCamera();
                CheckMove();
                break;

            case TutorialState.Zoom:

                cameraMove.Update();
                // Using the previous value as the upper limit makes zoom one-way, so the view can
                // narrow but never widen again: going from 60 to 45 lowers the cap to 45. Dropping
                // below 30 starts the transition.
                cameraMain.fieldOfView = Mathf.Clamp(cameraMain.fieldOfView, 29, cap);
                cap = cameraMain.fieldOfView;
                if (cameraMain.fieldOfView < 30)
                {
                    tutorialState = TutorialState.Transition;
                    canvasPoseEditor.tuto.ChangeNextTuto();
                    cap = 0;
                }
                break;

            case TutorialState.Transition:

                // cap rises from 0 to 1 over about one second, taking the field of view from 29
                // back to 60 while the camera moves toward (0, 1, -10) and turns to face world
                // forward.
                cameraMain.fieldOfView = Mathf.Lerp(29, 60, cap);
                cameraMain.transform.position = Vector3.Slerp(cameraMain.transform.position, new Vector3(0, 1, -10), cap);
                cameraMain.transform.rotation = Quaternion.Slerp(cameraMain.transform.rotation, Quaternion.identity, cap);
                cap += Time.deltaTime;
                if (cap >= 1)
                {
                    tutorialState = TutorialState.Pick;
                    canvasPoseEditor.tuto.ChangeNextTuto();
                    cap = 0;
                }
                break;

            case TutorialState.Pick:

                if (Input.GetMouseButton(0))
                {
                    SelectControlPoint();
                }

                // _controlActive is set only when SelectControlPoint hits a joint, so picking a
                // joint is the only way forward.
                if (_controlActive)
                {
                    tutorialState = TutorialState.Jostick;
                    canvasPoseEditor.tuto.ChangeNextTuto();
                    cap = 0;
                    // Clearing initialPosition means the first finger movement only sets a
                    // reference and adds no distance.
                    initialPosition = Vector2.zero;
                }
                break;

            case TutorialState.Jostick:

                if (Input.GetMouseButton(0))
                {
                    FindAndMoveJoystick(_selectedCC);
                    if (_joystickActive && Input.touchCount == 1)
                    {
                        Touch touch = Input.GetTouch(0);
                        if (touch.phase == TouchPhase.Moved)
                        {
                            if (initialPosition != Vector2.zero)
                            {
                                // cap adds up the finger's travel on the joystick frame by frame,
                                // and past 2000 pixels the photo step starts with the background
                                // and blocker shown.
                                cap += Vector2.Distance(initialPosition, Input.GetTouch(0).position);
                            }
                            initialPosition = Input.GetTouch(0).position;
                        }
                    }
                    if (cap > 2000)
                    {
                        tutorialState = TutorialState.Photo;
                        canvasPoseEditor.tuto.ChangeNextTuto();
                        canvasPoseEditor.background.SetActive(true);
                        canvasPoseEditor.blocker.SetActive(true);
                    }
                }

                break;

            // The Photo and Last states wait for PoseStore events rather than for input.
            case TutorialState.Photo:

                break;

            case TutorialState.Last:

                break;
        }
    }

    void PhotoReady(Texture2D image)
    {
        // Unsubscribing makes the photo step advance only once.
        GetComponent<PoseStore>().OnLoaded -= PhotoReady;
        tutorialState = TutorialState.Last;
        canvasPoseEditor.tuto.ChangeNextTuto();
    }

    void SharedOrNot()
    {
        GetComponent<PoseStore>().OnSharedOrNot -= SharedOrNot;
        // Clearing and saving the flag makes Update leave tutorial mode from the next frame on.
        Blackboard.Instance.saveData.firsTimePoseEditor = false;
        Blackboard.Instance.SaveGame();
        canvasPoseEditor.tuto.ChangeNextTuto();
        if (OnTutorialCompleted != null)
            OnTutorialCompleted();
    }

    void CheckMove()
    {
        // distance adds up single-finger travel, and after 1400 pixels the zoom step starts;
        // MoveCamera has already applied the orbit for this frame.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                initialPosition = touch.position;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                distance += Vector2.Distance(initialPosition, touch.position);
                initialPosition = touch.position;
                if (distance > 1400)
                {
                    tutorialState = TutorialState.Zoom;
                    canvasPoseEditor.tuto.ChangeNextTuto();
                }
            }

        }
    }

    void Update()
    {
		// In tutorial mode the normal controls are skipped entirely.
		if (Blackboard.Instance.saveData.firsTimePoseEditor)
        {
            UpdateTutorial();
            return;
        }
        cameraMove.Update();

        if (Input.GetMouseButton(0))
        {
            // Picking is blocked while the joystick is being dragged or the camera is orbiting, so
            // a press keeps the role it took first.
            if (!_joystickActive && !_onMove)
            {
                SelectControlPoint();
            }

            if (!_onMove)
            {
                FindAndMoveJoystick(_selectedCC);
            }

            // MoveCamera orbits only when neither the joystick nor a joint is active, and then
            // sets _onMove, which blocks picking and the joystick for the rest of the press.
            MoveCamera();
        } 
		else {
			// Releasing resets all three modes, so the next press chooses its role again.
			_joystickActive = false;
			_controlActive = false;
            _onMove = false;
		}
	}

	private void FindAndMoveJoystick(CC_Control _controlPoint){
		Ray rayFromCamera = camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// Once the joystick is grabbed it keeps turning even when the pointer leaves its collider.
		if (Physics.Raycast(rayFromCamera, out hit, float.PositiveInfinity, (int)raycastLayer) || _joystickActive){
			if (hit.collider != null &&  hit.collider.gameObject == joystick.gameObject || _joystickActive) {
			    joystick.RotationRelative(_controlPoint);
				_joystickActive = true;
			}
		
		}
	}

	private void MoveCamera(){
		if (!_joystickActive && !_controlActive){
           cameraMove.MoveAroundMobile();
            _onMove = true;
        }
	}
	private void SelectControlPoint(){
		Ray _ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit _hit;
		// Rays reach 500 units on the joint layer. The previous joint turns red and the new one
		// green, so picking the same joint again leaves it green.
		if (Physics.Raycast (_ray, out _hit, 500, (int)raycastLayerCC)) {
			CC_Control _localCC = _hit.collider.GetComponent<CC_Control>();
			if (_selectedCC != null){
				_selectedCC.SetColor(Color.red);
			}
			_selectedCC = _localCC;
			_selectedCC.SetColor(Color.green);
			_controlActive = true;
		}
	}
}
