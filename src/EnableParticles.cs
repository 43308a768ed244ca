using UnityEngine;

	/// <summary>
	/// Enable and disable particlesystem, added to avoid null reference when change sceness
	/// </summary>
public class EnableParticles : MonoBehaviour {
	
	/// <summary>
	/// Referene to particle system
	/// </summary>
    public ParticleSystem particleSystem;

    private ParticleSystem defaultSystem;

	// Use this for initialization
	void Start () {
        defaultSystem = particleSystem;
  
	}

	// Update is called once per frame
	void Update () {
	
	}


    /// <summary>
    /// Enable the system, with play
    /// </summary>
    public void EnableSystem()
    {
        if (!particleSystem.gameObject.activeInHierarchy)
        {
            particleSystem.gameObject.SetActive(true);
        }
        particleSystem.Play(true);
    }



    /// <summary>
    /// Disable the system and stop it
    /// </summary>
    public void DisableSystem()
    {
        if (particleSystem.gameObject.activeInHierarchy)
        {
            particleSystem.gameObject.SetActive(false);
        }
        particleSystem.Stop(true);
    }

    /// <summary>
    /// Change the reference of the particle system
    /// </summary>
    /// <param name="p"></param>
    public void ChangeParticleSystem(ParticleSystem p)
    {
        particleSystem.gameObject.SetActive(false);
        particleSystem.Stop(true);
        particleSystem = p;
    }


    /// <summary>
    /// Sets the default system, the first system that has been setted in the inspector
    /// </summary>
    public void ResetToDefaultSystem()
    {
        particleSystem = defaultSystem;
    }
  
}
