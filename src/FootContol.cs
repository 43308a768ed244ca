/*
 * Detects footfalls by casting a short ray from each foot to the Floor layer, and plays a step
 * sound plus one dust particle for each footfall. A hit on one foot rearms the other, so a foot
 * resting on the floor fires only once. Start creates one particle system and adds a second
 * AudioSource. OnEnable disables the component below Medium quality.
 */
using UnityEngine;

public class FootContol : MonoBehaviour
{
	public Transform leftFoot;
	public Transform rightFoot;

	public GameObject footStepParticles;
	
	private Ray ray;
	
	private bool leftFootAlreadyHit = false;
	private bool rightFootAlreadyHit = false;

	private ParticleSystem instantiateParticleEffects;
	Transform particleSystemTransform;

    AudioSource myAudioSource;
    RunbotPlayer runBotPlayer;
	float lastTimeAudioPlay = 0f;
	float minimumTimeBetweenFootSteps = 0.1f;
	
	Transform robotTransform;

	// Use this for initialization
	void Start()
	{
		GameObject particle = (GameObject)Instantiate(footStepParticles);
		instantiateParticleEffects = particle.GetComponent<ParticleSystem>();
		particleSystemTransform = particle.transform;

		runBotPlayer = GetComponent<RunbotPlayer>();
		robotTransform = transform;

	    AudioSource source = GetComponent<AudioSource>();
	    // Pitch is randomized per step on this added source, leaving the existing AudioSource's
	    // settings untouched; rolloff and min distance are copied from it.
	    myAudioSource = gameObject.AddComponent<AudioSource>();
	    
	    myAudioSource.rolloffMode = source.rolloffMode;
	    myAudioSource.minDistance = source.minDistance;
	    myAudioSource.volume = 0.3f;
	}


	
    private void OnEnable()
    {
		if ((int)QualitySettingsConfigurator.Instance.currentQualitySetting < (int)QualitySettingsConfigurator.Quality.Medium)
		{
			enabled = false;
		}
    }
	
	// Update is called once per frame
	void Update()
	{
		// The left foot counts only while its up axis is within 10 degrees of the robot's up, and
		// its 0.075-unit ray goes along -up.
		float angleDifference = Vector3.Angle(leftFoot.up, robotTransform.up);
		if(angleDifference < 10)
		{
			ray = new Ray(leftFoot.position, -leftFoot.up);
			if(Physics.Raycast(ray, 0.075f, 1 << LayerMask.NameToLayer("Floor")))
			{
				if (!leftFootAlreadyHit)
				{
					FootStep(leftFoot);
					leftFootAlreadyHit = true;
					rightFootAlreadyHit = false;
				}
			}
		}
		
		// The right foot's up axis must be nearly opposite the robot's (over 170 degrees), so its
		// ray is cast along +up.
		angleDifference = Vector3.Angle(rightFoot.up, robotTransform.up);
		if(angleDifference > 170)
		{
			ray = new Ray(rightFoot.position, rightFoot.up);
			if(Physics.Raycast(ray, 0.075f, 1 << LayerMask.NameToLayer("Floor")))
			{
				if (!rightFootAlreadyHit)
				{
					FootStep(rightFoot);
					rightFootAlreadyHit = true;
					leftFootAlreadyHit = false;
				}
			}
		}
	}

	void FootStep(Transform _foot)
	{
		// Within 0.1 s of the last step neither sound nor particle plays, yet Update still flips
		// the AlreadyHit flags, so that footfall produces nothing.
		if (Time.timeSinceLevelLoad > lastTimeAudioPlay + minimumTimeBetweenFootSteps)
		{
			myAudioSource.pitch = Random.Range(0.8f,1.2f);
			SoundManager.Instance.Play3DSound(runBotPlayer.sounds.footStep, myAudioSource);
			lastTimeAudioPlay = Time.timeSinceLevelLoad;

			particleSystemTransform.position = _foot.position + Vector3.up * 0.005f;
			instantiateParticleEffects.Emit(1);
		}
	}
}
