/*
 * On trigger entry, sends methodToCall through SendMessage to gameObjectToNotifyTo after delay
 * seconds. It can be limited to Player-tagged colliders, and with autoSearchPlayer the target is
 * found by the Player tag in Start. Every accepted entry starts its own coroutine, so repeated
 * entries each send a message.
 */
using UnityEngine;
using System.Collections;

public class GenericTriggerNotify : MonoBehaviour 
{
    public GameObject gameObjectToNotifyTo;
    public string methodToCall;
    public bool autoSearchPlayer;
    public float delay;
    public bool onlyTriggeredByPlayer = true;

	private bool notify = true;

    void Start()
    {
        if (autoSearchPlayer)
        {
			gameObjectToNotifyTo = GameObject.FindGameObjectWithTag( "Player" );
        }
    }

    void OnTriggerEnter( Collider _collider )
    {
		// notify is reset on each entry, so a rejected collider does not block a later player
		// entry.
		notify = true;
		
		if( onlyTriggeredByPlayer )
		{
			if(!_collider.CompareTag("Player"))
			{
				notify = false;
			}
		}

		if( notify )
		{
	        StartCoroutine( SendDelayedMEssage() );
		}
    }

    IEnumerator SendDelayedMEssage()
    {
        yield return new WaitForSeconds( delay );
		gameObjectToNotifyTo.SendMessage( methodToCall );
    }
}
