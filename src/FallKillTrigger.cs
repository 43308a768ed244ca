/*
 * Kills the player when its collider enters, passing the player's own GameObject to Kill. It logs
 * the name of every collider that enters.
 */
using UnityEngine;

public class FallKillTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider _collider)
    {
        Debug.Log(_collider.name);
        if (_collider.CompareTag("Player"))
        {
            // A Player-tagged collider is expected to carry RunbotPlayer.
            _collider.GetComponent<RunbotPlayer>().Kill(_collider.gameObject);
        }
    }
}
