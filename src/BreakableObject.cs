/*
 * Swaps an intact model for a debris model when the object is hit by a collision, a trigger entry,
 * or a LifeModule kill. Awake records each child's local pose under breakablePartsParent, so
 * OnEnable can restore the intact state each time the object is re-enabled. When configured,
 * player contact also shakes the camera and briefly sets the player's IK-hands flag, which is
 * cleared after half a second or on trigger exit.
 */
using UnityEngine;

public class BreakableObject : MonoBehaviour
{
	public GameObject normalObject;
	public GameObject breakedObject;
	public GameObject particleEffect;
    public AudioClip breakSound;

    public float explosionForce;
    public float explosionRadius;
    public Transform explosionForcePosition;
    public bool enable3DDebris;
    public Transform breakablePartsParent;
    public bool setIKhandsOnCollision = false;
    /// <summary>
    /// These arrays are indexed by child order. OnEnable assumes breakablePartsParent still has the
    /// same children, in the same order, as at Awake.
    /// </summary>
    private Vector3[] partsPosition;
    private Quaternion[] partsRotation;
    private LifeModule lifeModule;

	void Awake ()
	{
		// Both objects must be assigned, since Awake deactivates them without a null check.
		breakedObject.SetActive (false);
		particleEffect.SetActive (false);
        lifeModule = GetComponent<LifeModule>();
        if (lifeModule != null)
        {
            // A LifeModule kill routes straight to Break; the killed-object argument is ignored.
            lifeModule.OnKilled += KilledBylaser;
        }
        if (breakablePartsParent != null)
        {
            partsPosition = new Vector3[breakablePartsParent.childCount];
            partsRotation = new Quaternion[breakablePartsParent.childCount];
            for (int i = 0; i < breakablePartsParent.childCount;i++ )
            {
                partsPosition[i] = breakablePartsParent.GetChild(i).localPosition;
                partsRotation[i] = breakablePartsParent.GetChild(i).localRotation;
            }
        }
	}

    void KilledBylaser(GameObject _killed)
    {
        Break();
    }

	void OnEnable()
	{
		normalObject.SetActive (true);
		breakedObject.SetActive (false);
		particleEffect.SetActive (false);
		// Re-enables the collider that Break turned off, so a reused object can be hit again.
		GetComponent<Collider> ().enabled = true;
        if (lifeModule != null)
        {
            // Awake has already run by the first OnEnable, so lifeModule is cached by the time
            // this check runs.
            lifeModule.Reset();
        }
        if (breakablePartsParent != null)
        {
            for (int i = 0; i < breakablePartsParent.childCount; i++)
            {
                breakablePartsParent.GetChild(i).localPosition = partsPosition[i];
                breakablePartsParent.GetChild(i).localRotation = partsRotation[i];
            }
        }
    }


	void OnCollisionEnter(Collision _col)
	{
        // The activeSelf check limits the hand and shake effect to an intact object. Break still
        // runs for any collider, not only the player.
        if (setIKhandsOnCollision && normalObject.activeSelf && _col.transform.CompareTag("Player"))
        {
            _col.gameObject.GetComponent<RunBotController>().usingIkHands = true;
            Camera.main.GetComponent<RunbotCamera>().Shake(0.1f, false);
            // Invoke uses scaled time, so a slowed timeScale delays the reset.
            Invoke("DelayedDisableIkHands", 0.5f);
        }
        Break ();
	}
    void OnTriggerEnter(Collider _other)
    {
        if (setIKhandsOnCollision && normalObject.activeSelf && _other.CompareTag("Player"))
        {
            _other.GetComponent<RunBotController>().usingIkHands = true;
            Camera.main.GetComponent<RunbotCamera>().Shake(0.1f, false);
            Invoke("DelayedDisableIkHands", 0.5f);
        }
        Break();
    }

    void DelayedDisableIkHands()
    {
        
        // The player is found again by tag instead of keeping the reference from the contact.
        if(GameObject.FindWithTag("Player") != null && GameObject.FindWithTag("Player").GetComponent<RunBotController>() != null)
        {
            GameObject.FindWithTag("Player").GetComponent<RunBotController>().usingIkHands = false;
        }
    }


	public void Break()
	{
		normalObject.SetActive (false);
		// With the collider off, no further collision or trigger callbacks fire until OnEnable
		// re-enables it.
		GetComponent<Collider> ().enabled = false;
        if (enable3DDebris)
        {
            breakedObject.SetActive(true);
        }
		if(particleEffect != null)
			particleEffect.SetActive(true);
        if (breakSound != null)
        {
            // The sound plays through this object's AudioSource, which SoundManager receives as
            // the source.
            SoundManager.Instance.Play3DSound(breakSound, GetComponent<AudioSource>());
        }
        // Force is applied only when the debris model is active. Every rigidbody under it gets the
        // same origin and radius.
        if (explosionForcePosition != null && enable3DDebris == true)
        {
			foreach (Rigidbody rigi in breakedObject.GetComponentsInChildren<Rigidbody>())
            {
                rigi.AddExplosionForce(explosionForce, explosionForcePosition.position, explosionRadius);
            }
        }
	}

    void OnTriggerExit(Collider _other)
    {
        if (_other.CompareTag("Player"))
        {
            _other.GetComponent<RunBotController>().usingIkHands = false;
        }
    }
}
