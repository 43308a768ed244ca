/*
 * When a particle hits another object, this deactivates that object and logs a warning.
 */
using UnityEngine;

public class DestinyTrigger : MonoBehaviour
{
    
	public DestinyTrigger()
	{
	}
	
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    void OnParticleCollision(GameObject other)
    { 
        Rigidbody body = other.GetComponent<Rigidbody>();
        if (other)
        {
            Debug.LogWarning("SONIDO COIN");

            // Hiding the object removes it from play until something reactivates it.
            other.SetActive(false);
        }
    }
}
