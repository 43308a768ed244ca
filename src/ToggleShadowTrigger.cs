/*
 * Turns the player's shadow on or off according to enableShadow when it enters. A collider without
 * RunbotPlayer logs a layer error instead. Nothing restores the shadow on exit.
 */
using UnityEngine;

public class ToggleShadowTrigger : MonoBehaviour
{
    public bool enableShadow;

    void OnTriggerEnter( Collider _collider )
    {
        RunbotPlayer player = _collider.GetComponent<RunbotPlayer>();
		
        if ( player == null )
        {
            Debug.LogError( "[ERROR] You have wrong the layer of the player or of the trigger: " + transform.name + " It must be layer ChangeColor" );
        }
        else
        {
            player.ToggleShadow( enableShadow );
        }
    }
}
