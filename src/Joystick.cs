/*
 * Turns the joystick by mouse drag and passes the same turn to a selected joint. It must be called
 * every frame of a drag: the first call only records the pointer, and each later call rotates by
 * the movement since the previous call.
 */
using UnityEngine;

public class Joystick  : MonoBehaviour {
	
	public Transform pivot;
	private Vector3 _mouseReference;
	private Vector3 _mouseOffset;
	private Vector3 _rotation;
	
	public Transform _auxPivotCC;

	public float _sensitivity = 0.4f;
	
	// Use this for initialization
	public void Start () {
		
		_rotation = Vector3.zero;
		_mouseReference = Vector3.zero;
		
	}
	
	public void RotationRelative (CC_Control _controlPoint) {
		
		// The pivot is reset on each call so that it holds only this frame's step.
		pivot.localEulerAngles = Vector3.zero;
		
		// A zero reference marks the start of a drag, so no rotation happens on that frame.
		if (_mouseReference != Vector3.zero){
			if (_controlPoint != null){
				// The helper starts each step at the joint's current world rotation, and after the
				// joystick turns, the helper's rotation is handed back to the joint.
				_auxPivotCC.rotation = _controlPoint.transform.rotation;
			}
			
			_mouseOffset = (Input.mousePosition - _mouseReference);
			
			// For example, a 10-pixel move to the right at sensitivity 0.4 gives a yaw of -4
			// degrees, and an upward move gives a positive pitch.
			_rotation.y = -_mouseOffset.x * _sensitivity;
			_rotation.x = _mouseOffset.y * _sensitivity;
			
			pivot.Rotate(_rotation);

			// Multiplying on the left applies the step about the parent's axes rather than the
			// joystick's own.
			Quaternion targetRotation = pivot.localRotation * transform.localRotation;
				
			transform.localRotation = targetRotation;

			if (_controlPoint != null){
				_controlPoint.SetRotation(_auxPivotCC.rotation);
			}
		}
		
		_mouseReference = Input.mousePosition;

	}



	void OnMouseUp()
	{
		_mouseReference = Vector3.zero;
	}

}
