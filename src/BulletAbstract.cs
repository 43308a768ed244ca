/*
 * Base class for bullets: subclasses implement firing at a transform or at a point,
 * initialization, reset and damage, and keep origin, target, damage and shooter in the protected
 * fields.
 */
using UnityEngine;

public abstract class BulletAbstract : MonoBehaviour {

    public float activeTime;
    public ParticleSystem impactParticles;
    public AudioClip activeSound;
    public bool damageBySecond;

    protected Transform origin;
    protected Transform target;
    protected Vector3 targetPosition;

    protected float damage;
    protected GameObject source;

    public GameObject GetSource() {
        return source;
    }

    /// <summary>
    /// Stopping a bullet means resetting it.
    /// </summary>
    public void Stop() {
        Reset();
    }

    public abstract void Shoot(Transform _target, Transform _origin, float _damage, GameObject _source);
    public abstract void Shoot(Vector3 _targetPosition, Transform _origin, float _damage, GameObject _source);
    public abstract void Initialize(Transform _origin, float _damage);
    public abstract void Reset();
    public abstract void DoDamage(Transform _target);
}
