/*
 * A beam bullet that redraws a line from its origin each frame for activeTime seconds, damaging
 * whatever the beam's ray hits. Shoot stores either a target transform or a fixed point.
 * Initialize then takes a pooled impact particle and starts the looping sound. Update calls
 * DrawLaser until the time runs out and then calls Reset. DrawLaser gets the end point from
 * GetTargetPosition, which raycasts and calls DoDamage on a hit, so damage can be applied on every
 * drawn frame. During the last 35% of the lifetime the beam narrows and its volume fades.
 */
using UnityEngine;

public class LaserStraightBullet : BulletAbstract
{
	public LineRenderer laserLine;
	public float laserWidth;
	
	public float maxDistance = 40.0f;

	public bool friendly = false;

	private float currentActiveTime;

	private Transform myTransform;

	/// <summary>
	/// When damageBySecond is false, this limits the shot to one full hit; only Reset clears it.
	/// </summary>
	protected bool damageDone = false;

	protected ParticleSystem instantiatedImpactParticles;
	protected Transform instanitatedImpactParticlesTransform;

	/// <summary>
	/// Accumulates seconds spent damaging a player, and is zeroed on a miss or when a non-player is
	/// hit.
	/// </summary>
	protected float timeDoingDamage = 0;

	public override void Initialize(Transform _origin, float _damage)
	{
		transform.position = _origin.position;
		transform.localRotation = Quaternion.identity;

		currentActiveTime = activeTime;

		damage = _damage;
		origin = _origin;

		// A pooled particle is fetched on every Initialize and stopped here, so it only plays once
		// DrawLaser has placed it.
		instantiatedImpactParticles = PoolManager.Instance.GetPool(impactParticles.gameObject).GetElement().GetComponent<ParticleSystem>();
		instanitatedImpactParticlesTransform = instantiatedImpactParticles.transform;
		instantiatedImpactParticles.Stop();

		if (activeSound != null)
		{
			GetComponent<AudioSource>().volume = SoundManager.Instance.volume;
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().clip = activeSound;
			GetComponent<AudioSource>().Play();
		}

		laserLine.SetWidth(laserWidth, laserWidth);
	}

    private void Start()
    {
        myTransform = transform;
    }

	public override void Reset()
	{
		currentActiveTime = activeTime;
		gameObject.SetActive(false);

		origin = null;
		target = null;
		targetPosition = Vector3.zero;

		if (instantiatedImpactParticles != null)
			instantiatedImpactParticles.Stop();

		damageDone = false;

		if (activeSound != null)
		{
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().Stop();
		}

		timeDoingDamage = 0;

	}

	public override void Shoot(Transform _target, Transform _origin, float _damage, GameObject _source)
	{
		target = _target.transform;
		source = _source;

		Initialize(_origin, _damage);
		DrawLaser();
	}

	public override void Shoot(Vector3 _targetPosition, Transform _origin, float _damage, GameObject _source)
	{
		targetPosition = _targetPosition;
		source = _source;

		Initialize(_origin, _damage);
		DrawLaser();
	}

	protected virtual void Update()
	{
		if (currentActiveTime <= 0)
		{
			Reset();
		}
		else
		{
			DrawLaser();
			currentActiveTime -= Time.deltaTime;
		}
	}

    /// <summary>
    /// The ray follows origin.forward, not the line to the target, and its length is the distance
    /// from origin to target or stored point. For example, a target 10 units away gives a 10-unit
    /// ray. On a miss, a tracked target ends the line at maxDistance along forward, while a
    /// fixed-point shot ends at that point.
    /// </summary>
    protected Vector3 GetTargetPosition()
	{
        Vector3 targetPosition = Vector3.zero;

        float distance = 0;
		if (target != null)
			distance = Vector3.Distance(origin.position, target.position);
		else
			distance = Vector3.Distance(origin.position, this.targetPosition);


        Ray ray = new Ray(origin.transform.position, origin.forward);
        RaycastHit hitInfo = new RaycastHit();
        
        bool hit = Physics.Raycast(ray, out hitInfo, distance);   
        if (hit)
        {
            targetPosition = hitInfo.point;
            DoDamage(hitInfo.collider.transform);
        }
        else
        {
            timeDoingDamage = 0;

			if (target != null)
				targetPosition = origin.position + (origin.forward * maxDistance);
            else	
				targetPosition = this.targetPosition;
        }

        return targetPosition;
	}

	protected virtual void DrawLaser()
	{
		Vector3 originPosition = origin.position;
        Vector3 targetPosition = GetTargetPosition();

		laserLine.SetPosition(0, originPosition);
		laserLine.SetPosition(1, targetPosition);

		// Unit vector from the end point back to the origin; the particles face the origin and sit
		// 0.5 units before the end point.
		Vector3 particleNormal = (originPosition - targetPosition).normalized;

		instanitatedImpactParticlesTransform.forward = particleNormal;
		instanitatedImpactParticlesTransform.position = targetPosition - particleNormal * 0.5f;
		instantiatedImpactParticles.Play();
		

		// With activeTime 2, fading starts at 0.7 s left, and at 0.35 s ratio is 0.5, halving the
		// width. Volume is multiplied by ratio every frame, so its drop compounds.
		if (currentActiveTime <= activeTime * 0.35f)
		{
			float ratio = currentActiveTime / (activeTime * 0.35f);

			laserLine.SetWidth(laserWidth * ratio, laserWidth * ratio);

			if (GetComponent<AudioSource>() != null)
				GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume * ratio;
		}
	}

    /// <summary>
    /// Tagged shields deflect only non-friendly beams. With damageBySecond, damage is scaled by
    /// deltaTime, so 50 at a 0.02 s frame deals 1. A player takes damage when AutoShieldHit returns
    /// true and otherwise absorbs it with the shield. Friendly beams skip LifeModules tagged
    /// Player.
    /// </summary>
    public override void DoDamage(Transform _target)
	{
		if (_target != null && _target.CompareTag("Shield") && !friendly)
        {
			HitShield(_target);	
		}
		else if (!damageDone || damageBySecond)
		{
			damageDone = true;

			float damageToDo = damage;
			if (damageBySecond)
				damageToDo = damage * Time.deltaTime;

			LifeModule lifeModule = _target.GetComponent<LifeModule>();
			if (lifeModule)
			{
				if (friendly && lifeModule.CompareTag("Player"))
					return;
						
				RunbotPlayer player = _target.GetComponent<RunbotPlayer>();

				if (player != null)
				{
					timeDoingDamage += Time.deltaTime;

					if (player.AutoShieldHit())
						player.RecieveDamage(damageToDo, GetSource(), true);
					else	
						HitShield(player.shield.transform);
				}
				else
				{
					lifeModule.LossLife(damageToDo, GetSource());
					timeDoingDamage = 0;
				}
					
			}
		}
   }

	/// <summary>
	/// The shield must be a direct child of the RunbotPlayer, and parentless shields are ignored.
	/// This can run from Shoot before Start has cached myTransform, hence the fallback.
	/// </summary>
	private void HitShield(Transform _target)
	{
		if (_target.parent == null)
			return;
			
		RunbotPlayer playerShield = _target.parent.GetComponent<RunbotPlayer>();

        if (myTransform == null)
        {
            myTransform = transform;
        }

		if (playerShield != null)
			playerShield.DamageShield(myTransform.position);
	}

	
	/// <summary>
	/// Setting both values makes the 35% fade threshold scale with the new lifetime.
	/// </summary>
	public void SetActiveTime(float _newActiveTime)
	{
		currentActiveTime = _newActiveTime;
		activeTime = _newActiveTime;
	}
}
