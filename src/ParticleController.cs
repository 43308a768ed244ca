/*
 * Once the sibling particle system and its children have finished, this stops the system and
 * deactivates the object, which also ends these checks.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    public ParticleController()
	{
	}
	
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!GetComponent<ParticleSystem>().IsAlive())
        {
            GetComponent<ParticleSystem>().Stop();
            this.GetComponent<ParticleSystem>().gameObject.SetActive(false);
        }
	}
}
