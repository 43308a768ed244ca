/*
 * Kills the player when it enters this trigger or collides with this object physically. In both
 * cases the player's collider object must carry RunbotPlayer.
 */
using UnityEngine;

public class KillTrigger : MonoBehaviour {
    void OnTriggerEnter(Collider _collier)
    {
        if (_collier.CompareTag("Player"))
        {
            _collier.GetComponent<RunbotPlayer>().Kill( _collier.gameObject );
        }
    }

    void OnCollisionEnter(Collision _collision)
    {
        if ( _collision.collider.CompareTag( "Player" ) )
        {
            _collision.collider.GetComponent<RunbotPlayer>().Kill( _collision.gameObject );
        }
    }
}
