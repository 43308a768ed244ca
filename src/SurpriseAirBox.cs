/*
 * A box drops from the air after a laser sight. The trigger picks 0 or 1, which sets the box's
 * type and pass point and tweens it to a high (SlideUnder) or medium (JumpWithHands) height. The
 * box appears at 0.2 s, and HitParticles runs at 0.7 s, as the tween ends. Reset hides everything
 * and samples the hit clips back to time 0.
 */
using System.Collections;
using UnityEngine;

public class SurpriseAirBox : SurpriseObstacle {

	public Transform box;
	public Transform slideUnderPassPoint;
	public Transform jumpWithHandsPassPoint;
	public GameObject laserSight;
	public ParticleSystem hitParticle;
	public AudioClip hitSound;
	public float triggerDistance;
	public SurpriseTrigger surpriseTrigger;

	private Obstacle obstacle;
	private TweenConfig high;
	private TweenConfig medium;
	
	private int random = -1;
	void Awake()
	{
		obstacle = box.GetComponent<Obstacle>();
		high = new TweenConfig();
		// Both targets are local: high is the box's local origin, and medium is one unit below it.
		high.localPosition(Vector3.zero).setEaseType(EaseType.ExpoIn);
        medium = new TweenConfig();
        medium.localPosition(Vector3.zero + Vector3.down * 1f).setEaseType(EaseType.ExpoIn);
	}
	
	public override void RandomInitialization()
	{
		// The integer overload of Range excludes its upper bound, so random is only 0 or 1.
		random = Random.Range(0, 2);
		laserSight.gameObject.SetActive(true);
		laserSight.GetComponent<Animation>().Play();
		StartCoroutine(Delay(0.2f));
		if(random == 0)
		{
			obstacle.obstacleType = ActionTypes.OBSTACLES.SlideUnder;
			obstacle.passPoint = slideUnderPassPoint;
			Go.to(box, 0.7f, high);
		}
		else
		{
			obstacle.obstacleType = ActionTypes.OBSTACLES.JumpWithHands;
			obstacle.passPoint = jumpWithHandsPassPoint;
			Go.to(box, 0.7f, medium);
		}
		
		Invoke("HitParticles", 0.7f);
	}
	
	IEnumerator Delay(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		box.gameObject.SetActive(true);
	}
	
	public void HitParticles()
	{
		this.hitParticle.gameObject.SetActive(true);
		laserSight.SetActive(false);
		hitParticle.Play();
		if(random == 0)
		{
			box.GetComponent<Animation>().Play("Front");
		}
		else
		{
			box.GetComponent<Animation>().Play("Front");
			// Top plays on layer 1 at full weight, so it blends over Front.
			box.GetComponent<Animation>()["Top"].layer = 1;
            box.GetComponent<Animation>().Play("Top");
			box.GetComponent<Animation>()["Top"].weight = 1;
		}
		
		SoundManager.Instance.Play3DSound(hitSound, this.GetComponent<AudioSource>());
	}
	
	public override void Reset()
	{
		box.position += Vector3.up * 5;
		box.gameObject.SetActive(false);
		laserSight.SetActive(false);
		surpriseTrigger.transform.localPosition = Vector3.forward * triggerDistance;
		hitParticle.Stop(true);
		hitParticle.Clear(true);
		// random stays -1 until the first trigger, so a Reset before then samples no clip.
		if(random == 1)
		{
			obstacle.GetComponent<Animation>().GetClip("Top").SampleAnimation(obstacle.gameObject, 0);
			obstacle.GetComponent<Animation>().GetClip("Front").SampleAnimation(obstacle.gameObject, 0);
		}
		else if(random == 0)
		{
			obstacle.GetComponent<Animation>().GetClip("Front").SampleAnimation(obstacle.gameObject, 0);
		}
	}
	
	void Update()
	{
	}
	
}
