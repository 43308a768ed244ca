/*
 * Turns an exSprite into a touch button. Touch down shows the click sprite, touch up or cancel
 * restores the normal sprite, and touch up also plays the click sound. Each touch is forwarded to
 * subscribers of the matching event. Awake captures the sprite shown at startup as the normal
 * state, and the Enable setter swaps to a disabled sprite when one is named. Sprite changes in
 * setState go through setSpriteInfo, which uses either an atlas entry or a single material
 * texture.
 */
using UnityEngine;

[AddComponentMenu("Fablewright/GUI/SpriteButton")]
[RequireComponent(typeof(exSprite))]
public class SpriteButton : UIControl {
	public enum ButtonState{Normal = 0, Hover, Click}

	public SpriteInfo buttonNormal;
	public SpriteInfo buttonHover;
	public SpriteInfo buttonClick;
	public SpriteInfo buttonDisable;
	public AudioClip buttonClickSound;
	
	/// <summary>
	/// Updated only when setSpriteInfo actually applies a sprite, so it holds the last state that
	/// was shown.
	/// </summary>
	ButtonState currentState;
	private exSprite cachedSprite;

	public delegate void TouchHandler(InputManager.TouchCollision _collisionInfo);
	private event TouchHandler onTouchUpEvents;
	public event TouchHandler onTouchUp { add{onTouchUpEvents += value;} remove{onTouchUpEvents -= value;}}

	public delegate void TouchDownHandler(InputManager.TouchCollision _collisionInfo);
	private event TouchDownHandler onTouchDownEvents;
	public event TouchDownHandler onTouchDown { add{onTouchDownEvents += value;} remove{onTouchDownEvents -= value;}}

	public delegate void TouchMoveHandler(InputManager.TouchCollision _collisionInfo, Vector3 _position);
	private event TouchMoveHandler onTouchMovedEvents;
	public event TouchMoveHandler onTouchMoved { add{onTouchMovedEvents += value;} remove{onTouchMovedEvents -= value;}}

	public delegate void TouchCancelled();
	private event TouchCancelled onTouchCancelledEvents;
	public event TouchCancelled onTouchCancelled { add{onTouchCancelledEvents += value;} remove{onTouchCancelledEvents -= value;}}


		public override bool Enable{
		set{
			base.Enable = value;

			// With no disabled sprite named, toggling Enable changes only the base flag and keeps
			// the current look.
			if(buttonDisable != null && buttonDisable.name != string.Empty)
			{
				if(base.Enable == true)
					setState(ButtonState.Normal);
				else
				{
					if(buttonDisable.atlas != null)
					{
						int index = buttonDisable.atlas.GetIndexByName(buttonDisable.name);
						// An index of -1 leaves the sprite unchanged.
						if(index != -1)
						{
							if(cachedSprite == null)
								cachedSprite = GetComponent<exSprite>();
							
							cachedSprite.SetSprite(buttonDisable.atlas, index);
							cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.sharedMesh);
						}
					}
				}
			}
		}
	}

	public override void OnTouchDown(InputManager.TouchCollision _collisionInfo)
	{

		
		// On a disabled control, touches neither change the sprite nor reach subscribers.
		if(_controlEnable)
		{
			setState(ButtonState.Click);
			if(onTouchDownEvents != null)
				onTouchDownEvents(_collisionInfo);
		}
	
	}

	public override void OnTouchUp(InputManager.TouchCollision _collisionInfo)
	{
		if(_controlEnable)
		{
			setState(ButtonState.Normal);
			
			if(buttonClickSound != null)
			{
				SoundManager.Instance.Play2DSound(buttonClickSound);
			}

			if(onTouchUpEvents != null)
				onTouchUpEvents(_collisionInfo);
				
		}
	}

	public override void OnTouchCancelled()
	{
		if(_controlEnable)
		{
			setState(ButtonState.Normal);
			if(onTouchCancelledEvents != null)
				onTouchCancelledEvents();
		}
	}
	public override void OnTouchMoved(InputManager.TouchCollision _collisionInfo, Vector3 _newPosition)
	{
		// Moves are forwarded whatever _controlEnable is, unlike the other touch events.
		base.OnTouchMoved(_collisionInfo, _newPosition);
		if(onTouchMovedEvents != null)
			onTouchMovedEvents(_collisionInfo, _newPosition);
	}

	void Awake()
	{
		currentState = ButtonState.Normal;
		cachedSprite = gameObject.GetComponent<exSprite>();
		
		// Any inspector value is replaced by what the exSprite shows at startup. With neither an
		// atlas nor a material texture, it becomes null, and returning to Normal then only
		// refreshes the mesh.
		buttonNormal = new SpriteInfo(); 
		
		if(cachedSprite.useAtlas)
		{
			buttonNormal.name = cachedSprite.atlas.elements[cachedSprite.index].name;
			buttonNormal.textureGUID = cachedSprite.textureGUID;
			buttonNormal.atlas = cachedSprite.atlas;
			buttonNormal.singleTexture = null;
		}
		else
		{
			buttonNormal.singleTexture = cachedSprite.GetComponent<Renderer>().material.mainTexture;
			
			if(buttonNormal.singleTexture != null)
			{
				buttonNormal.name = buttonNormal.singleTexture.name;
				buttonNormal.textureGUID = cachedSprite.textureGUID;
				buttonNormal.atlas = null;
			}
			else
				buttonNormal = null;
		}
	}

	/// <summary>
	/// Hover and Click use their own sprite info, and any other state, Normal included, uses
	/// buttonNormal.
	/// </summary>
	public void setState(ButtonState _state)
	{
		if(cachedSprite == null)
		{
			cachedSprite = gameObject.GetComponent<exSprite>();
		}
		
		bool changed = false;
		switch(_state)
		{
			case ButtonState.Hover:
				changed = setSpriteInfo(buttonHover);
			break;
			
			case ButtonState.Click:
				changed = setSpriteInfo(buttonClick);
			break;
			
			default:
				changed = setSpriteInfo(buttonNormal);
			break;
		}
		
		if(changed)
			currentState = _state;
	}
	
	/// <summary>
	/// Returns true only when a sprite was applied, and an atlas takes priority over a single
	/// texture. A null info, a name not found in the atlas, or no texture still refreshes the mesh
	/// but reports no change.
	/// </summary>
	bool setSpriteInfo(SpriteInfo _sprite)
	{
		if(_sprite != null)
		{
			if(_sprite.atlas != null)
			{	
				int index = _sprite.atlas.GetIndexByName(_sprite.name);
				if(index != -1)
				{
					cachedSprite.SetSprite(_sprite.atlas, index);
					cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.sharedMesh);
					return true;
				}
			}
			else if(_sprite.singleTexture != null)
			{
				cachedSprite.GetComponent<Renderer>().material.mainTexture = _sprite.singleTexture;
				cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.sharedMesh);
				return true;
			}
		}
		
		cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.sharedMesh);
		return false;
	}

	public ButtonState getState()
	{
		return currentState;
	}
}
