/*
 * Each time it is enabled, deactivates its GameObject with probability disableProbability: 0 keeps
 * it almost always and 1 always removes it.
 */
using UnityEngine;

public class GameObjectRandomDisable : MonoBehaviour
{
    public GameObject prefab;
    public float disableProbability;

    void OnEnable()
    {
        if (Random.Range(0f, 1f) <= disableProbability)
        {
            gameObject.active = false;
        }
    }
}
