/*
 * Orbits the camera around target: Start reads yaw and pitch from its current rotation, then each
 * LateUpdate turns a one-finger drag into angular speed that decays after release, and rebuilds
 * position and facing from the pitch-clamped angles. Drags over any UIControl are ignored.
 */
using UnityEngine;

/// <summary>
/// This Camera class orbits around a desired GameObject if one is given
/// </summary>
public class OrbitalCamera : MonoBehaviour {
	public Transform target;
	float x = 0.0f;
	float y = 0.0f;
	public float distance = 10.0f;
	public float yMinLimit = 1f;
	public float yMaxLimit = 35f;
	public float distanceMin = 8f;
	public float distanceMax = 16f;
	public bool IgnoreInput { get; set; }

	private float touchDistance = 0;
	float clampedSpeed = 500.0f;
	Vector2 speed = Vector2.zero;

	void Start() {
		var angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
		
		distance = Mathf.Clamp(distance + (touchDistance * 0.0001f), distanceMin, distanceMax);
		Vector3 startPos = new Vector3(0, 0, -distance);
		Vector3 position = transform.rotation * startPos + target.position;
		transform.position = position;
		transform.LookAt(target);
	}

	void LateUpdate() {
		if (target && !IgnoreInput) {
			
			if (InputHandler.TouchCount > 0 && !IsTouchingUIControl()
			    && InputHandler.Touches[0].phase == DeviceInput.Phase.Moved) {
				
					speed.x += InputHandler.Touches[0].deltaPosition.x * 20 * Time.deltaTime;
					speed.y += InputHandler.Touches[0].deltaPosition.y * 20 * Time.deltaTime;
				}
			
			else {
				// Without a drag, speed eases toward zero: at 50 fps a speed of 100 becomes 100 -
				// 100*3*0.02 = 94.
				speed.x += (0 - speed.x) * 3 * Time.deltaTime;
				speed.y += (0 - speed.y) * 3 * Time.deltaTime;
			}
			
			x += Mathf.Clamp(speed.x, -clampedSpeed, clampedSpeed) * Time.deltaTime;
			// Speed is capped at 500 degrees per second, and pitch is subtracted so dragging up
			// lowers it.
			y -= Mathf.Clamp(speed.y, -clampedSpeed, clampedSpeed) * Time.deltaTime;
			
			y = ClampAngle(y, yMinLimit, yMaxLimit);
			
			// set camera rotation 
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			Vector3 startPos = new Vector3(0, 0, -distance);
			Vector3 position = rotation * startPos + target.position;	
			transform.position = position;
			transform.LookAt(target);
		}
	}
	
	public bool IsTouchingUIControl() {
		// True if any tracked touch, not only the first, has hit a control.
		foreach(InputManager.TouchInfo ti in InputManager.touchInfo) {
			if (ti.uicontrol != null) return true; 
		}
		
		return false;
	}

	/// <summary>
	/// Wraps once by 360, then clamps: 370 becomes 10, and -370 becomes -10, which clamps up to
	/// min.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max) {
		if (angle < -360) {
			angle += 360;
		}
		if (angle > 360) {
			angle -= 360;
		}
		return Mathf.Clamp(angle, min, max);
	}
}
