/*
 * A touch button that swaps the clip played by the exSpriteAnimation on the same GameObject as it
 * is pressed and released. Start caches that component and sets the normal state, so it must run
 * before any touch or activate callback. Every callback goes through setState. Touch down plays
 * the click clip. Touch up plays the normal clip and then raises onTouch. A cancelled touch plays
 * the normal clip without raising onTouch.
 */
using UnityEngine;
using DigitalVault.Utilities;

[RequireComponent(typeof(exSpriteAnimation))]
[AddComponentMenu("Bravo/GUI/AnimatedSpriteButton")]
public class AnimatedSpriteButton : UIControl
{	

	public AudioClip buttonClickSound;
	public string buttonNormalName = string.Empty;
	public string buttonHoverName = string.Empty;
	public string buttonClickName = string.Empty;

	private ButtonState currentState;
	private exSpriteAnimation cachedAnimation;
	public enum ButtonState
	{
		normal,
		hover,
		click
	}
	
	public delegate void TouchHandler(InputManager.TouchCollision _collisionInfo);
	public event TouchHandler onTouch;

	void Start()
	{
		currentState = ButtonState.normal;
		cachedAnimation = gameObject.GetComponent<exSpriteAnimation>();
	}
	
	/// <summary>
	/// Picks the clip name for the state. An empty name plays nothing, leaves currentState
	/// unchanged and only logs a warning.
	/// </summary>
	public void setState(ButtonState _state)
	{
		string nextSprite = string.Empty;
		switch(_state)
		{
			case ButtonState.normal:
				nextSprite = buttonNormalName;
				break;
			case ButtonState.hover:
				nextSprite = buttonHoverName;
				break;
			case ButtonState.click:
				nextSprite = buttonClickName;
				break;
		}
		if(nextSprite != string.Empty)
		{
			cachedAnimation.Play(nextSprite);
			currentState = _state;
		}else
		{
			Debug.LogWarning("AnimatedSpriteButton.setState(" + _state + "): not defined State.");
		}
	}
	
	public ButtonState getState()
	{
		return currentState;
	}

	public void OnActivate() 
	{
		setState(ButtonState.normal);
	}
	
	public void OnDeactivate()
	{
		// Only stops the clip; currentState keeps its last value until the next setState.
		cachedAnimation.Stop();
	}
	
	public override void OnTouchDown(InputManager.TouchCollision _collisionInfo)
	{
		setState(ButtonState.click);
	}
	
	public override void OnTouchUp(InputManager.TouchCollision _collisionInfo)
	{
		setState(ButtonState.normal);
		// onTouch is null when nothing has subscribed, so it is checked before the call.
		if(onTouch != null)
		{
			onTouch( _collisionInfo);
		}
	}
	
	public override void OnTouchCancelled() 
	{
		setState(ButtonState.normal);
	}


}
