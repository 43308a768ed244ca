/*
 * When the player enters, finds the object tagged CloudsGenerator and, through its
 * CloudInfiniteGenerator, enables the clouds at positionToEnable, disables them, or attaches them
 * to the player. The flags are tested in the order onlyEnable, onlyDisable, attachToPlayer, and
 * the first true one wins. With no flag set, or with no generator object or component found,
 * nothing happens.
 */
using UnityEngine;

public class CloudTrigger : MonoBehaviour
{
    public bool onlyEnable;
    public bool onlyDisable;
    public bool attachToPlayer;
    public Transform positionToEnable;

    void OnTriggerEnter(Collider _collider)
    {
        if (_collider.gameObject.CompareTag("Player"))
        {
            GameObject cloudsGenerator = GameObject.FindGameObjectWithTag("CloudsGenerator");
            CloudInfiniteGenerator cloudInfiniteGenerator = null;

            if (cloudsGenerator != null)
            {
                cloudInfiniteGenerator = cloudsGenerator.GetComponent<CloudInfiniteGenerator>();
            }

            if (cloudInfiniteGenerator != null)
            {
                if (onlyEnable)
                {
                    // positionToEnable must be assigned whenever onlyEnable is set.
                    cloudInfiniteGenerator.Enable(positionToEnable.position);
                }
                else if (onlyDisable)
                {
                    cloudInfiniteGenerator.Disable();
                }
                else if (attachToPlayer)
                {
                    cloudInfiniteGenerator.AttachToPlayer(_collider.gameObject.transform);
                }
            }
        }
    }
}
