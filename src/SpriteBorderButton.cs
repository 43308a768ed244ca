/*
 * Button driven by UIControl touch callbacks that swaps the border sprite of the attached
 * exSpriteBorder for each visual state. Touch down shows the click border, while touch up or
 * cancel returns to normal; touch up also plays the click sound and raises onTouch. All of these
 * act only while _controlEnable is true. A state change happens only for atlas sprites that have a
 * border assigned for that state; otherwise the recorded state stays as it was.
 */
using UnityEngine;

[RequireComponent(typeof(exSpriteBorder))]
[AddComponentMenu("Bravo/GUI/SpriteBorderButton")]

public class SpriteBorderButton : UIControl {
	
	public enum ButtonState {
		Normal,
		Hover,
		Click,
		Disabled
	}

	public delegate void TouchHandler (InputManager.TouchCollision _collisionInfo);

	public exGUIBorder buttonNormal;
	public exGUIBorder buttonHover;
	public exGUIBorder buttonClick;
	public exGUIBorder buttonDisable;
	
	public string buttonNormalTextureName;
	public string buttonHoverTextureName;
	public string buttonClickTextureName;
	public string buttonDisableTextureName;
	public AudioClip buttonClickSound;
	
	bool _buttonActive = true;
	public bool buttonActive{
		get{return _buttonActive;}
		set{_buttonActive = value;}
	}

	private ButtonState currentState;
	private exSpriteBorder cachedSprite;

	
    private event TouchHandler touchHandlers;

    public event TouchHandler onTouch
    {
        add
        {
            lock (this)
            {
                this.touchHandlers += value;
            }
        }
        remove
        {
            lock (this)
            {
                this.touchHandlers -= value;
            }
        }
    }
	
	public override bool Enable
	{
		set
		{
			base.Enable = value;
			
			// Enabling or disabling changes the look only when a disabled border with a non-empty
			// name is assigned.
			if( buttonDisable != null && buttonDisable.name != string.Empty)
			{
				if ( base.Enable )
				    setState(ButtonState.Normal);
				else
				    setState(ButtonState.Disabled);
			}
		}
	}
	
	public override void OnTouchDown(InputManager.TouchCollision _collisionInfo)
	{
		if (_controlEnable)
			setState(ButtonState.Click);
	}

	public override void OnTouchUp(InputManager.TouchCollision _collisionInfo)
	{
		if (_controlEnable)
        {
			setState(ButtonState.Normal);
			
			if(buttonClickSound != null)
				SoundManager.Instance.Play2DSound(buttonClickSound);
			
			if (touchHandlers != null)
			{
				touchHandlers(_collisionInfo);
			}
		}
	}

	public override void OnTouchCancelled()
	{
		if (_controlEnable)
			setState(ButtonState.Normal);
	}
	
	void Awake()
	{
		currentState = ButtonState.Normal;	
		
		cachedSprite = gameObject.GetComponent<exSpriteBorder>();

		// Records the starting sprite's name as the normal texture so that the Normal state can
		// restore it. The name comes from the atlas element when an atlas is used, otherwise from
		// the renderer's main texture, and the remaining branches only log which piece is missing.
		if ( cachedSprite.useAtlas )
            buttonNormalTextureName = cachedSprite.atlas.elements[cachedSprite.index].name;
        else if ( cachedSprite!=null && cachedSprite.GetComponent<Renderer>()!=null && cachedSprite.GetComponent<Renderer>().material!=null && cachedSprite.GetComponent<Renderer>().material.mainTexture != null )
            buttonNormalTextureName = cachedSprite.GetComponent<Renderer>().material.mainTexture.name;
        else if(cachedSprite == null)
        {
            Debug.LogError("Hay un cachedSprite a null en un SpriteBorderButton que no esta bien");
        }
        else if (cachedSprite.GetComponent<Renderer>() == null)
        {
            Debug.LogError("Hay un cachedSprite.renderer a null en un SpriteBorderButton que no esta bien");
        }
        else if (cachedSprite.GetComponent<Renderer>().material == null)
        {
            Debug.LogError("Hay un cachedSprite.renderer.material a null en un SpriteBorderButton que no esta bien");
        }
        else
        {
            Debug.LogError("Hay un cachedSprite.renderer.material.mainTexture a null en un SpriteBorderButton que no esta bien");
        }


        setState( currentState );
		
		// Matches the control's enable state to the component's enabled flag, which also picks the
		// normal or disabled border.
		Enable = enabled;
		
	}

    void OnEnable()
    {
        Enable = true;
    }

    void OnDisable()
    {
        Enable = false;
    }

	public void setState(ButtonState _state)
	{
		if(cachedSprite == null)
		{
			// Fetches the sprite when it has not been cached yet.
			cachedSprite = gameObject.GetComponent<exSpriteBorder>();
		}
		
		bool success = false;
		
		switch (_state)
		{
		case ButtonState.Hover:
            success = ChangeElement(buttonHover, buttonHoverTextureName);
			break;
		case ButtonState.Click:
            success = ChangeElement(buttonClick, buttonClickTextureName);
			break;
		case ButtonState.Disabled:
            success = ChangeElement(buttonDisable, buttonDisableTextureName);
			break;
		default:
            success = ChangeElement(buttonNormal, buttonNormalTextureName);
			break;
		}
		
		// A failed change keeps the previous state, so getState reports the border actually shown.
		if ( success )
			currentState = _state;

	}

	public void setActiveAndColor( bool _active, Color _color)
	{
		cachedSprite.color = _color;
		_buttonActive = _active;
	}

    private bool ChangeElement( exGUIBorder _border, string _textureName)
    {
        if (_border!=null && cachedSprite.useAtlas)
        {
            // Looks the texture up by name in the sprite's own atlas and rebuilds the mesh at once
            // so that the new border shows immediately.
            cachedSprite.SetBorder( _border, cachedSprite.atlas, cachedSprite.atlas.GetIndexByName(_textureName) );
            cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.mesh);
            return true;
        }

        // Non-atlas sprites and missing borders leave the sprite untouched.
        return false;
    }

	public ButtonState getState()
	{
		return currentState;
	}
}
