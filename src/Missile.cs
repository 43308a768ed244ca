/*
 * Homing missile that flies toward its target every frame at missileSpeed, with a spiralling
 * wobble that fades as it gets close. On arrival it damages the target and deactivates itself.
 * Only the Transform overload of Shoot sets a target; the position overload stores damage and
 * source only, so Update does nothing afterwards. If the target's life drops to zero or below in
 * flight, the missile deactivates without dealing damage.
 */
using UnityEngine;

public class Missile : BulletAbstract
{
	public float missileSpeed;
	private Transform myTransform;
	private Vector3 goToPoint;

	private float aperture = 35f;

	void Start()
	{
		myTransform = transform;
	}

	public override void Initialize (Transform _origin, float _damage)
	{
		
	}

	void Update()
	{
		if(target != null)
		{
			// The target must carry a LifeModule, since its life is read every frame.
			if(target.GetComponent<LifeModule>().GetLife() <= 0)
			{
				Reset();
				return;
			}

			myTransform.LookAt(target.position);

			float distance;
			float distReduction;
			float angle;
			float x;
			float y;

			Vector3 dist = target.position - myTransform.position;
			// This is the squared distance, taken before this frame's move. The check below
			// compares it with 0.5, which gives a hit radius of about 0.71 units.
			distance = dist.sqrMagnitude;

			myTransform.position = myTransform.position + (target.position - myTransform.position).normalized * Time.deltaTime * missileSpeed;
			// The wobble size is clamp(35 × d² / 5, 0, 35). For example, d² = 1 gives 7, and any
			// d² of 5 or more gives the full 35.
			distReduction = distance / 5f;
			angle = Mathf.Clamp( aperture * distReduction, 0 ,aperture );
			x = angle * Time.deltaTime * Mathf.Cos( Time.time * 30 );
			// x and y trace a circle at 30 radians per second, scaled by deltaTime so the offset
			// stays small each frame.
			y = angle * Time.deltaTime * Mathf.Sin( Time.time * 30 );

			goToPoint = new Vector3(x , y, 0);
			// LookAt has just pointed the missile's forward axis at the target, so the local XY
			// offset, converted to world space here, wobbles sideways to the flight path.
			goToPoint = myTransform.TransformPoint(goToPoint);

			myTransform.position = Vector3.Lerp(myTransform.position, goToPoint, Time.deltaTime * 10);
		

			// The target is cleared before Reset so that nothing runs again for this shot.
			if(distance < 0.5)
			{
				DoDamage(target);
				target = null;
				Reset();
			}
		}
	}
	
	
	public override void Reset()
	{
		gameObject.SetActive(false);
	}

	public override void Shoot(Transform _target, Transform _origin, float _damage, GameObject _source)
	{
		target = _target;
		damage = _damage;
		source = _source;
	}
	
	public override void Shoot(Vector3 _targetPosition, Transform _origin, float _damage, GameObject _source)
	{
		damage = _damage;
		source = _source;
	}
	
	public override void DoDamage (Transform _target)
	{
		LifeModule lifeModule = _target.GetComponent<LifeModule>();
		
		if(lifeModule != null)
		{
			lifeModule.LossLife(damage, GetSource());
		}
	}

	/// <summary>
	/// Draws the last wobble point in the editor.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(goToPoint, 0.05f);
	}
}
