/*
 * A collider-backed button that forwards touch-up and touch-down from the UIControl base to its
 * onTouch and onTouchDown events, playing the optional click sound after each handler runs.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Bravo/GUI/MeshButton")]
public class MeshButton : UIControl
{
	public enum ButtonState
	{
		normal,
		hover,
		click
	}

	public AudioClip buttonClickSound;

	public delegate void TouchHandler(InputManager.TouchCollision _collisionInfo);
	public event TouchHandler onTouch;

	public delegate void TouchDownHandler(InputManager.TouchCollision _collisionInfo);
	public event TouchDownHandler onTouchDown;

	override public void OnTouchUp(InputManager.TouchCollision _collisionInfo)
	{
		// Nothing fires and no sound plays when the control is disabled or has no subscriber; if
		// both events have listeners, the sound plays on press and on release.
		if (_controlEnable && onTouch != null)
		{
			onTouch(_collisionInfo);
			if (buttonClickSound != null)
			{
				SoundManager.Instance.Play2DSound(buttonClickSound);
			}
		}
	}

	override public void OnTouchDown(InputManager.TouchCollision _collisionInfo)
	{
		if (_controlEnable && onTouchDown != null)
		{
			onTouchDown(_collisionInfo);
			if(buttonClickSound != null)
			{
				SoundManager.Instance.Play2DSound(buttonClickSound);
			}
		}
	}


}
