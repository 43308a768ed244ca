/*
 * Base for on-screen controls: it caches its transform, keeps the ids of touches holding it, and
 * offers empty virtual touch callbacks for subclasses to override, while UpdateMovableFinger turns
 * the first held touch into an offset.
 */
using UnityEngine;
using System.Collections.Generic;
using FyberPlugin;

/// <summary>
/// Basic functionallity for UI button items. 
/// </summary>
public abstract class UIControl : MonoBehaviour {
	[HideInInspector]
	public Vector3 relativeHitPosition = new Vector3(0, 0, 0);
	
	protected Transform myTransform;
	
	protected bool _controlEnable = true;

	[HideInInspector]
	public List<int> touchesIds = new List<int>(5);
	
	[HideInInspector]
	public Plane collisionPlane = new Plane(Vector3.zero, 0);
	
	/// <summary>
	/// Virtual so subclasses can extend it; the base only stores the flag.
	/// </summary>
	public virtual bool Enable {
		get {
			return _controlEnable;
		} 
		set {
			_controlEnable = value;
		}
	}
	
	
	
	// Use this for initialization
	void Awake () {
		myTransform = transform;
	}

	// Use this for initialization
	void Start () {

	}
	
	/// <summary>
	/// Called by the InputManager when this control is touched.
	/// Stores the offset between this control and the first touch's hit point.
	/// </summary>
	public void UpdateMovableFinger() {
		if (touchesIds.Count > 0) {
			// A control at (2,0,0) hit at (1.5,0,0) gives an offset of (0.5,0,0).
			relativeHitPosition = transform.position - InputManager.touchInfo[touchesIds[0]].collPoint;
		}
	}
	
	/// <summary>
	/// Called by the InputManager when a touch event occured
	/// </summary>
	public virtual void OnTouchDown(InputManager.TouchCollision _collisionInfo) {
		
	}

	public virtual void OnTouchMoved(InputManager.TouchCollision _collisionInfo, Vector3 _newPosition) {
	
	}

	public virtual void OnTouchUp(InputManager.TouchCollision _collisionInfo) {
	
	}

	public virtual void OnTouchCancelled() {
	
	}
}
