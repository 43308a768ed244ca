/*
 * Keeps a reticle turned toward the main camera, pulsing its scale, and pinned to a target
 * transform. It hides itself when that target goes inactive or the target's LifeModule raises
 * OnKilled. SetTargetToFollow subscribes to that event, and OnDisable unsubscribes; UnTarget
 * deactivates the object, so OnDisable runs then too.
 */
using UnityEngine;

public class AimReticle : MonoBehaviour 
{
	private Transform cameraTransform;
	private Transform myTransform;
	private Vector3 originalScale;

	private bool scaleUp = false;
	public float pulseSpeed = 10.0f;
	private LifeModule lifeModule;
	public float minScaleMultiplier = 0.5f;

	private Transform targetToFollow;

	void Awake ()
	{
		cameraTransform = Camera.main.transform;
		myTransform = transform;
		originalScale = myTransform.localScale;
	}
	
	void Update () 
	{
		// Passing -Vector3.up as the up hint points the reticle's forward at the camera while its
		// local up faces world down.
		myTransform.LookAt(cameraTransform.position, -Vector3.up);
		
		if (targetToFollow != null && !targetToFollow.gameObject.activeInHierarchy)
		{
			UnTarget();
		}

		// The flag flips to shrinking at the original size and to growing at minScaleMultiplier of
		// it. For example, with x at 1 and a multiplier of 0.5, the scale swings roughly between 1
		// and 0.5, moving pulseSpeed units per second. Only the x component is tested.
		if (myTransform.localScale.x >= originalScale.x)
		{
			scaleUp = false;
		}

		if (myTransform.localScale.x <= originalScale.x * minScaleMultiplier)
		{
			scaleUp = true;
		}

		if (scaleUp)
		{
			myTransform.localScale = Vector3.MoveTowards (myTransform.localScale, originalScale, Time.deltaTime * pulseSpeed);
		}
		else
		{
			myTransform.localScale = Vector3.MoveTowards (myTransform.localScale, Vector3.zero, Time.deltaTime * pulseSpeed);
		}

		if (targetToFollow != null)
        {
            myTransform.position = targetToFollow.position;
        }
	}

    public void SetTargetToFollow(Transform _targetToFollow)
	{
		targetToFollow = _targetToFollow;
		// Snaps to the target at once instead of waiting for the next Update.
		myTransform.position = _targetToFollow.position;
		
		lifeModule = targetToFollow.GetComponent<LifeModule>();
		
		if (lifeModule != null)
		{
			lifeModule.OnKilled += TargetKilled;
		}
	}
	
	public void UnTarget()
	{
		targetToFollow = null;
		myTransform.parent = null;
		
		gameObject.SetActive(false);
	}
	
	private void TargetKilled(GameObject _whoHasDied)
	{
		UnTarget();
	}

	void OnDisable()
	{
		if (lifeModule != null)
		{
			lifeModule.OnKilled -= TargetKilled;
		}
	}
}
