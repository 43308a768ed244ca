/*
 * Hands the touches to the on-screen controls (UIControl). Each frame it reads InputHandler's
 * touches. A touch that begins casts a ray from the cameras (the top one first) through the finger;
 * when the first collider hit belongs to an enabled UIControl, that control holds the touch: it
 * gets OnTouchDown, then OnTouchMoved while the finger moves, and OnTouchUp when the finger lifts
 * over it (OnTouchCancelled when it lifts elsewhere, is cancelled, or the control goes away).
 * touchInfo keeps, for each finger id, the control held and the point where the finger is on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputManager : MonoBehaviour {

	public const int MAX_TOUCHES = InputHandler.MAX_TOUCHES;

	private const float RAY_DISTANCE = float.PositiveInfinity;

	/// <summary>
	/// What one finger is doing with the controls: the control it holds (null when none) and the
	/// point where it touches that control.
	/// </summary>
	public class TouchInfo {
		public int fingerId;
		public UIControl uicontrol;
		public Vector3 collPoint;
	}

	/// <summary>
	/// Handed to the controls' touch callbacks: the ray through the finger and the finger's info.
	/// </summary>
	public class TouchCollision {
		public Ray touchRay;
		public TouchInfo touchInfo;
	}

	/// <summary>
	/// One entry per finger id, never null.
	/// </summary>
	public static TouchInfo[] touchInfo = CreateTouchInfo();

	private static TouchInfo[] CreateTouchInfo() {
		TouchInfo[] created = new TouchInfo[MAX_TOUCHES];
		for (int i = 0; i < created.Length; i++) {
			created[i] = new TouchInfo();
			created[i].fingerId = i;
		}
		return created;
	}

	void Update () {
		int count = InputHandler.TouchCount;
		DeviceInput[] touches = InputHandler.Touches;

		for (int i = 0; i < count; i++) {
			DeviceInput touch = touches[i];
			if (touch.fingerId < 0 || touch.fingerId >= MAX_TOUCHES) {
				continue;
			}

			TouchInfo info = touchInfo[touch.fingerId];

			switch (touch.phase) {
			case DeviceInput.Phase.Began:
				TouchBegan(info, touch.position);
				break;
			case DeviceInput.Phase.Moved:
			case DeviceInput.Phase.Stationary:
				TouchMoved(info, touch.position);
				break;
			case DeviceInput.Phase.Ended:
				TouchEnded(info, touch.position);
				break;
			case DeviceInput.Phase.Canceled:
				Release(info, false, null);
				break;
			}
		}
	}

	void OnDisable () {
		// Controls never hear of touches that end while no one listens, so they are let go now.
		for (int i = 0; i < touchInfo.Length; i++) {
			Release(touchInfo[i], false, null);
		}
	}

	private void TouchBegan (TouchInfo _info, Vector2 _position) {
		// A finger id that begins again has lost its earlier touch.
		Release(_info, false, null);

		Camera[] cameras = SortedCameras();
		for (int c = 0; c < cameras.Length; c++) {
			Ray ray = cameras[c].ScreenPointToRay(_position);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, RAY_DISTANCE, cameras[c].cullingMask)) {
				UIControl control = hit.collider.GetComponent<UIControl>();
				if (IsUsable(control)) {
					Hold(_info, control, hit.point, ray, cameras[c]);
					return;
				}
			}
		}
	}

	private void TouchMoved (TouchInfo _info, Vector2 _position) {
		UIControl control = _info.uicontrol;
		if (control == null) {
			return;
		}

		if (!IsUsable(control)) {
			Release(_info, false, null);
			return;
		}

		Camera camera = CameraFor(control.gameObject);
		if (camera == null) {
			return;
		}

		Ray ray = camera.ScreenPointToRay(_position);
		Vector3 point;
		if (PlaneHit(control.collisionPlane, ray, out point)) {
			_info.collPoint = point;
		}

		control.OnTouchMoved(Collision(_info, ray), _info.collPoint + control.relativeHitPosition);
	}

	private void TouchEnded (TouchInfo _info, Vector2 _position) {
		UIControl control = _info.uicontrol;
		if (control == null) {
			return;
		}

		bool over = false;
		Ray ray = new Ray();
		Camera camera = CameraFor(control.gameObject);
		if (camera != null && IsUsable(control)) {
			ray = camera.ScreenPointToRay(_position);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, RAY_DISTANCE, camera.cullingMask)) {
				over = hit.collider.GetComponent<UIControl>() == control;
				if (over) {
					_info.collPoint = hit.point;
				}
			}
		}

		Release(_info, over, ray);
	}

	/// <summary>
	/// The control takes the finger: it keeps the id, a plane facing the camera through the hit
	/// point for the moves, its offset from the finger, and hears OnTouchDown.
	/// </summary>
	private static void Hold (TouchInfo _info, UIControl _control, Vector3 _point, Ray _ray, Camera _camera) {
		_info.uicontrol = _control;
		_info.collPoint = _point;

		Vector3 normal = _camera != null ? -_camera.transform.forward : -_ray.direction;
		_control.collisionPlane = new Plane(normal, -Vector3.Dot(normal.normalized, _point));

		if (!_control.touchesIds.Contains(_info.fingerId)) {
			_control.touchesIds.Add(_info.fingerId);
		}
		_control.UpdateMovableFinger();
		_control.OnTouchDown(Collision(_info, _ray));
	}

	/// <summary>
	/// The finger lets its control go: OnTouchUp when it lifted over it, else OnTouchCancelled.
	/// </summary>
	private static void Release (TouchInfo _info, bool _up, Ray? _ray) {
		UIControl control = _info.uicontrol;
		_info.uicontrol = null;

		if (control == null) {
			return;
		}

		control.touchesIds.Remove(_info.fingerId);

		if (_up && _ray.HasValue) {
			// The info still names the control while it hears the touch up.
			TouchInfo released = new TouchInfo();
			released.fingerId = _info.fingerId;
			released.uicontrol = control;
			released.collPoint = _info.collPoint;
			control.OnTouchUp(Collision(released, _ray.Value));
		} else {
			control.OnTouchCancelled();
		}
	}

	private static TouchCollision Collision (TouchInfo _info, Ray _ray) {
		TouchCollision collision = new TouchCollision();
		collision.touchRay = _ray;
		collision.touchInfo = _info;
		return collision;
	}

	private static bool IsUsable (UIControl _control) {
		return _control != null && _control.enabled && _control.gameObject.activeInHierarchy && _control.Enable;
	}

	/// <summary>
	/// The enabled cameras, the one drawn last (highest depth) first, since it is on top.
	/// </summary>
	private static Camera[] SortedCameras () {
		List<Camera> cameras = new List<Camera>();
		foreach (Camera camera in FindObjectsOfType<Camera>()) {
			if (camera.enabled) {
				cameras.Add(camera);
			}
		}
		cameras.Sort((a, b) => b.depth.CompareTo(a.depth));
		return cameras.ToArray();
	}

	/// <summary>
	/// The top camera that draws the object's layer, or the main camera when none does.
	/// </summary>
	private static Camera CameraFor (GameObject _object) {
		Camera[] cameras = SortedCameras();
		for (int c = 0; c < cameras.Length; c++) {
			if ((cameras[c].cullingMask & (1 << _object.layer)) != 0) {
				return cameras[c];
			}
		}
		return Camera.main;
	}

	private static bool PlaneHit (Plane _plane, Ray _ray, out Vector3 _point) {
		_point = Vector3.zero;
		float denominator = Vector3.Dot(_plane.normal, _ray.direction);
		if (Mathf.Abs(denominator) < 0.00001f) {
			return false;
		}

		float enter = -(Vector3.Dot(_plane.normal, _ray.origin) + _plane.distance) / denominator;
		_point = _ray.origin + _ray.direction * enter;
		return true;
	}
}
