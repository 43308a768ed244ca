/*
 * Tints the player with shadowColor while it is inside this trigger and sets it back to white when
 * it leaves, through RunbotPlayer.ChangeColor. Any collider without RunbotPlayer logs a layer
 * error, because the trigger depends on the layer setup letting only the player reach it.
 */
using UnityEngine;

public class ChangeColorTrigger : MonoBehaviour 
{
    public Color shadowColor = new Color( 0.588f, 0.588f, 0.653f, 1f );
    
    void OnTriggerEnter( Collider _collider )
    {
		RunbotPlayer player = _collider.GetComponent<RunbotPlayer>();

		if ( player == null )
		{
			Debug.LogError( "[ERROR] You have wrong the layer of the player or of the trigger: " + transform.name + " It must be layer ChangeColor" );
		}
		else
		{
			player.ChangeColor( shadowColor );
		}
	}

	void OnTriggerExit( Collider _collider )
	{
		RunbotPlayer player = _collider.GetComponent<RunbotPlayer>();

		if ( player == null )
		{
			Debug.LogError( "[ERROR] You have wrong the layer of the player or of the trigger: " + transform.name + " It must be layer ChangeColor" );
		}
		else
		{
			// Exit always sets white rather than the colour the player had before. Leaving one of
			// two overlapping triggers therefore clears the tint while the player is still inside
			// the other.
			player.ChangeColor( Color.white );
		}
	}
}
