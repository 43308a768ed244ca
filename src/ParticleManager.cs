/*
 * Starts the inspector-assigned particle system when this object is enabled or disabled, depending
 * on fxMode. The fxController coroutine counts frames while that system is alive and logs each
 * count.
 */
using UnityEngine;
using System.Collections;

public class ParticleManager : MonoBehaviour
{
    public ParticleSystem fxSystem; //es necesario pasarlo por inspector
    public FXMODE fxMode; //es necesario pasarlo por inspector
	
	public ParticleManager()
	{
	}
	
	void OnEnable()
    {
        if (fxMode == FXMODE.ONENABLE)
        {
            ExeParticles();
        }
    }

    private void OnDisable()
    {
        // Runs while this object is being disabled, so a particle system inside its hierarchy
        // would stay inactive.
        if (fxMode == FXMODE.ONDISABLE)
        {
            ExeParticles();
        }
    }

    // Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        
       
        
	}

    void ExeParticles()
    {
        

        if (fxSystem != null)
        {
            
            // Activated first, because a particle system on an inactive object does not play.
            fxSystem.gameObject.SetActive(true);

            bool hasChildren = fxSystem.transform.childCount > 0;

            // Play(true) also starts child systems; with no children, only this system plays.
            if (hasChildren)
            {
                fxSystem.Play(true);
            }
            else
            {
                fxSystem.Play(false);
            }

            
        }
    }


    IEnumerator fxController()
    {
        
            int cont = 0;

            // Measured once, so children added later are not counted by the alive checks.
            bool hasChildren = fxSystem.transform.childCount > 0;

            while (fxSystem.IsAlive(hasChildren))
            {
                cont = cont + 1;

                if (!fxSystem.IsAlive(hasChildren))
                {
                    fxSystem.Stop();
                    fxSystem.gameObject.SetActive(false);
                    yield break;
                }
                else
                {
                    Debug.LogWarning("Ciclos de las partículas: " + cont);

                    yield return null;
                }

            }

        
    }
}
