/*
 * Turns sphere with mouse movement. Each frame it rotates this object by the mouse offset since
 * the last frame and pre-multiplies the sphere's rotation by the inverse of the result. It then
 * resets this object to zero rotation. Tracking runs from the start and stops at mouse release;
 * OnMouseDown resumes it.
 */
using UnityEngine;

public class TestRot2 : MonoBehaviour
{
	public Transform sphere;

	float _sensitivity;
	Vector3 _mouseReference;
	Vector3 _mouseOffset;
	Vector3 _rotationForY;
	Vector3 _rotation;
	/// <summary>
	/// True, so tracking runs before any click.
	/// </summary>
	bool _isRotating = true; 

	void Start()
	{
		// Degrees per pixel. For example, a 10-pixel move to the right gives a 4-degree turn about
		// y.
		_sensitivity = 0.4f;
		_rotation = Vector3.zero;
		_mouseReference = Input.mousePosition;
	}

	void Update()
	{
	
		if (_isRotating)
		{
			_mouseOffset = (Input.mousePosition - _mouseReference);
		
			Quaternion _lastRot = gameObject.transform.rotation;
		
			_rotation.y = _mouseOffset.x * _sensitivity;
		
			_rotation.x = -_mouseOffset.y * _sensitivity;
		

		
			gameObject.transform.Rotate(_rotation);
		
		
			// After the first frame this object starts each frame at zero. Its rotation here is
			// then just this frame's delta, and the sphere is turned by the inverse of it.
			Quaternion _inv = Quaternion.Inverse(gameObject.transform.rotation) * sphere.rotation;
		
			sphere.rotation = _inv;
		
			_rotation = Vector3.zero;
			gameObject.transform.eulerAngles = _rotation;		
			_mouseReference = Input.mousePosition;

		}
	}

	void OnMouseDown()
	{
		_isRotating = true;
		_mouseReference = Input.mousePosition;
	}

	void OnMouseUp()
	{
		_isRotating = false; 
	}
}
