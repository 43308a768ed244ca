/*
 * Scene-wide manager that registers bullet prefabs and their impact effects with the pool and
 * hands out fired bullets. Awake must run before any SpawnBullet call so that the pools exist.
 */
using UnityEngine;

public class BulletsManager : MonoBehaviour {

	private static BulletsManager instance;

	public BulletAbstract[] availibleBullets;

    /// <summary>
    /// Outside play mode it searches the scene on each access; in play mode it returns the instance
    /// set by Awake, which OnDestroy clears.
    /// </summary>
    public static BulletsManager Instance
    {
        get
        {
            if (!Application.isPlaying)
            {
                return FindObjectOfType(typeof(BulletsManager)) as BulletsManager;
            }

            return BulletsManager.instance;
        }

        private set
        {
            BulletsManager.instance = value;
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

	void Awake() {
	    instance = this;
        foreach (BulletAbstract bullet in availibleBullets) {
            PoolManager.Instance.Register(bullet.gameObject);
            PoolManager.Instance.Register(bullet.impactParticles.gameObject);
	    }
	}

    /// <summary>
    /// Takes a bullet from the pool at the origin position with no rotation, fires it at a target
    /// transform and returns it.
    /// </summary>
    public BulletAbstract SpawnBullet(BulletAbstract _bulletType, Transform _target, Transform _origin, float _damage, GameObject _source) {
        GameObject go;
        go = PoolManager.Get((_bulletType).gameObject, _origin.position, Quaternion.identity);
        go.GetComponent<BulletAbstract>().Shoot(_target, _origin, _damage,_source);
        return go.GetComponent<BulletAbstract>();
    }

    /// <summary>
    /// Same as the other overload but aims at a fixed world position.
    /// </summary>
    public BulletAbstract SpawnBullet(BulletAbstract _bulletType, Vector3 _position, Transform _origin, float _damage, GameObject _source) {
        GameObject go;
        go = PoolManager.Get((_bulletType).gameObject, _origin.position, Quaternion.identity);
        go.GetComponent<BulletAbstract>().Shoot(_position, _origin, _damage, _source);
        return go.GetComponent<BulletAbstract>();
    }

}
