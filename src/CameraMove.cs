/*
 * Orbits and zooms the camera around the player from touch or keyboard input, always aiming at a
 * point one unit above the player. It is a plain object that its owner creates with the camera and
 * target and then drives each frame. Update re-aims the camera and applies a two-finger pinch,
 * while the orbit methods are called separately. Zoom changes the field of view, clamped to 10 to
 * 100 degrees, and never moves the camera.
 */
using UnityEngine;

public class CameraMove {
    
	private Transform player;

	private Camera cameraMain;

	private float distanceTouch;
	private Vector2 oldPos;

	/// <summary>
	/// Degrees of field of view per pixel of change in the spacing between the two fingers.
	/// </summary>
	private float perspectiveZoomSpeed = 0.5f;
	private float moveSpeed = 50.0f;

    public CameraMove(Camera _cameraMain, Transform _player)
    {
		player = _player;
		cameraMain = _cameraMain;
        cameraMain.transform.LookAt(player.position + Vector3.up, Vector3.up);
    }

    public void Update()
    {
		cameraMain.transform.LookAt(player.position + Vector3.up, Vector3.up);
        Pinch();
    }

	public void MoveAroundEditor(){

		Vector3 _target = player.position;
		_target += Vector3.up;
		if (Input.GetKey(KeyCode.A)) {
			// A and D orbit at 100 degrees per second around the vertical axis through the aim
			// point.
			cameraMain.transform.RotateAround(_target, Vector3.up, 100 * Time.deltaTime);
		} 
		if (Input.GetKey(KeyCode.D)) {
			cameraMain.transform.RotateAround(_target, Vector3.up, -100 * Time.deltaTime);
		}
	}

	public void MoveAroundMobile(){
		Vector3 _target = player.position;
		_target += Vector3.up;
		if(Input.touchCount == 1){
			Touch touch = Input.GetTouch(0);
			Vector2 prevTouchDeltaPos = touch.position-touch.deltaPosition;
			// speed is the negative of this frame's horizontal finger movement, so the negated
			// rotation follows the finger: a 4-pixel swipe right at 60 fps turns 4 * 50 / 60,
			// about 3.3 degrees.
			float speed = prevTouchDeltaPos.x-touch.position.x;
			cameraMain.transform.RotateAround(_target, Vector3.up, -speed* moveSpeed * Time.deltaTime);
		}
	}

	public void PinchEditor(){
		Vector3 _target = player.position;
		_target += Vector3.up;
		if (Input.GetKey(KeyCode.Q)) {
			cameraMain.fieldOfView -= 30 * Time.deltaTime;
		} 
		if (Input.GetKey(KeyCode.E)) {
			cameraMain.fieldOfView += 30 * Time.deltaTime;
		}
		cameraMain.fieldOfView = Mathf.Clamp(cameraMain.fieldOfView, 10, 100);
	}

	private void Pinch(){
		// This only acts with exactly two touches; one or three touches leave the view unchanged.
		if (Input.touchCount == 2) {

			// Store both touches.
			Touch touchZero = Input.GetTouch (0);
			Touch touchOne = Input.GetTouch (1);

			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

			// Find the difference in the distances between each frame.
			float deltaMagnitudeDifference = prevTouchDeltaMag - touchDeltaMag;

			// Change the field of view based on the change in distance between the touches.
			cameraMain.fieldOfView += deltaMagnitudeDifference * perspectiveZoomSpeed;

			// Clamp the field of view to make sure it's between 10 and 100.
			cameraMain.fieldOfView = Mathf.Clamp (cameraMain.fieldOfView, 10f, 100f);
		}
	}
}
