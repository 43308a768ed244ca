/*
 * Shows one of several sprite states on an exSprite and advances to the next state each time a
 * touch is released, wrapping back to the first. SetState, by name or by index, swaps in an atlas
 * sprite or a single texture through SetSpriteInfo and records the index only when the swap
 * succeeds. After each swap the mesh is rebuilt by hand. The touch handler then raises onTouch
 * with the new state and plays the optional click sound.
 */
using UnityEngine;

/// <summary>
/// Toggle Sprite Button 
/// Cycles through its states on touch.
/// Listen for onTouch event.
/// </summary>

[AddComponentMenu("Bravo/GUI/ToggleSpriteButton")]
[RequireComponent(typeof(exSprite))] // Mandatory exSprite component
public class ToggleSpriteButton : UIControl
{
    /* DELEGATES */
    public delegate void TouchHandler(SpriteInfo _spriteInfo, int _spriteIdx);
    
    /* EVENTS */
    public event TouchHandler onTouch;


    public SpriteInfo[] buttonStates;
    private exSprite cachedSprite;
    public int currentStateIndex { get; private set; }

    public int buttonStatesEditorSize;

    public AudioClip buttonClickSound = null;

    /* INIT */
    private void Awake()
    {
        cachedSprite = gameObject.GetComponent<exSprite>();
    }

    private void OnEnable()
    {

    }

    private void OnDisable()
    {

    }

    /// <summary>
    /// Picks the first state whose name matches. An unknown name leaves the current state
    /// unchanged, but the mesh is still refreshed.
    /// </summary>
    public void SetState(string _state)
    {
        for (int i = 0; i < buttonStates.Length; ++i)
        {
            if (buttonStates[i].name == _state)
            {
                SetState(i);
                break;
            }
        }

        // need to do this manually since label didn't call go.SetActive(true) yet
        cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.sharedMesh);

    }
    /// <summary>
    /// An out-of-range index, or a state that fails to load, only logs a warning and keeps
    /// currentStateIndex. With no states defined, nothing is logged at all.
    /// </summary>
    public void SetState(int _stateIndex)
    {
        if (buttonStates.Length > 0)
        {
            if (_stateIndex < buttonStates.Length && _stateIndex >= 0)
            {
                if(SetSpriteInfo(buttonStates[_stateIndex]))
                {
                    currentStateIndex = _stateIndex;
                }
                else
                {
                    Debug.LogWarning("ToggleButton.setState(" + _stateIndex + "): not defined index for sprite name " + buttonStates[_stateIndex].name + ".");
                }
            }
            else
            {
                Debug.LogWarning("ToggleButton.setState(" + _stateIndex + "): out of defined States.");
            }
        }

        // need to do this manually since label didn't call go.SetActive(true) yet
        cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.sharedMesh);
    }

    public string GetCurrentState()
    {
        return buttonStates[currentStateIndex].name;
    }

    
    /// <summary>
    /// Returns true when the sprite was applied. An atlas entry is found by name, where -1 means
    /// missing. Otherwise a standalone texture is used, sized by the sprite's scale, so a 64x32
    /// texture at scale (2, 1) becomes 128x32. When an atlas is set but the name is missing, the
    /// texture is not tried and false is returned.
    /// </summary>
    private bool SetSpriteInfo(SpriteInfo _sprite)
    {
        if (_sprite != null)
        {
            if (_sprite.atlas != null)
            {
                int id = _sprite.atlas.GetIndexByName(_sprite.name);
                if (id != -1)
                {
                    // The cache is refilled here in case this runs before Awake has stored the
                    // sprite.
                    if (cachedSprite == null)
                    {
                        cachedSprite = gameObject.GetComponent<exSprite>();
                    }
                    cachedSprite.SetSprite(_sprite.atlas, id, false);
                    return true;
                }
            }
            else if (_sprite.singleTexture != null)
            {
                if (cachedSprite == null)
                {
                    cachedSprite = gameObject.GetComponent<exSprite>();
                }
                cachedSprite.GetComponent<Renderer>().material.mainTexture = _sprite.singleTexture;
                    
                cachedSprite.width = _sprite.singleTexture.width * cachedSprite.scale.x;
                cachedSprite.height = _sprite.singleTexture.height * cachedSprite.scale.y;

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Advances with wrap-around: with three states, index 2 goes to 0. The new state is applied
    /// before onTouch fires, so listeners see the updated sprite.
    /// </summary>
    public override void OnTouchUp( InputManager.TouchCollision _collisionInfo)
    {
        currentStateIndex = (currentStateIndex + 1) % (buttonStates.Length);
        SetState(currentStateIndex);
		    /* Dispatch Event when control is pressed */ if( onTouch != null ) onTouch( buttonStates[ currentStateIndex ], currentStateIndex );

        if (buttonClickSound != null)
        {
            SoundManager.Instance.Play2DSound(buttonClickSound);
        }
    }

}
