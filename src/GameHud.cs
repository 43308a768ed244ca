/*
 * Publishes the live HUD through a static Instance set in Awake and cleared in OnDestroy, and
 * switches four passive direction arrows on or off.
 */
using UnityEngine;


public class GameHud : MonoBehaviour
{
    /// <summary>
    /// Valid only after Awake has run and null once this HUD is destroyed; a later HUD's Awake
    /// replaces it.
    /// </summary>
    public static GameHud Instance { get; protected set; }

    public SpriteButton shield;
    public GameObject pasiveLeftArrow;
    public GameObject pasiveRightArrow;
    public GameObject pasiveUpArrow;
    public GameObject pasiveDownArrow;
    
    void OnDestroy()
    {
        Instance = null;
    }
    
    
    void Awake()
    {
        Instance = this;
    }
    
    public void TogglePasiveLeft(bool _enable)
    {
        pasiveLeftArrow.SetActive(_enable);
    }
    
    public void TogglePasiveRight(bool _enable)
    {
        pasiveRightArrow.SetActive(_enable);
    }
    
    public void TogglePasiveUp(bool _enable)
    {
        pasiveUpArrow.SetActive(_enable);
    }
    
    public void TogglePasiveDown(bool _enable)
    {
        pasiveDownArrow.SetActive(_enable);
    }

    /// <summary>
    /// Same effect as calling each toggle with false; calling gameObject on a GameObject returns
    /// that same object.
    /// </summary>
    public void DisableAllPasiveArrows()
    {
        pasiveLeftArrow.gameObject.SetActive(false);
        pasiveRightArrow.gameObject.SetActive(false);
        pasiveUpArrow.gameObject.SetActive(false);
        pasiveDownArrow.gameObject.SetActive(false);
    }
}
