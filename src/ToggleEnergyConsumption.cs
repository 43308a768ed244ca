/*
 * Sets the player's energyLoss flag to enableEnergyConsumtion when a Player-tagged collider
 * enters. The value stays until another trigger changes it.
 */
using UnityEngine;

public class ToggleEnergyConsumption : MonoBehaviour
{
	public bool enableEnergyConsumtion;
	
    void OnTriggerEnter( Collider _collider )
    {
        if( _collider.CompareTag( "Player") )
		{
			_collider.GetComponent<RunbotPlayer>().energyLoss = enableEnergyConsumtion;
        }
    }
}
