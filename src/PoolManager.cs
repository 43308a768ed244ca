/*
 * Maps each prefab to one Pool, which is created on first registration as a child of a lazily
 * created singleton object. Pool size and empty policy come from the prefab's Poolable component.
 * Without one, the pool uses zero and CREATE_NEW. The static Get helpers fetch an element from the
 * prefab's pool, registering the prefab if needed, and return the element's GameObject or the
 * requested component.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour
{
    private static PoolManager instance;
    private Dictionary<GameObject, Pool> pools = new Dictionary<GameObject, Pool>();
	

    public static PoolManager Instance
    {
        get
        {
            if( instance == null )
            {
                instance = new GameObject("Pool Manager").AddComponent<PoolManager>();
            }
			
            return instance;
        }
    }
	
	void OnDestroy()
	{
		// Clearing the static reference lets the next Instance access build a fresh manager
		// instead of returning a destroyed one.
		instance = null;
	}

    public Pool Register(GameObject prefab)
    {
		if(prefab == null)
		{
			Debug.LogError("[ERROR] You can't pool a null prefab");
			return null;
		}
		
        if( !pools.ContainsKey(prefab) )
        {
			Poolable poolableProperties = prefab.GetComponent<Poolable>();
			
			Pool newPool = new GameObject("Pool " + prefab.name).AddComponent<Pool>();
			
			if(poolableProperties == null)
			{
				// With no Poolable on the prefab, the pool starts empty and grows by one instance
				// on each request that finds nothing available.
				newPool.Init(prefab,0, Poolable.ACTION_WHEN_EMPTY.CREATE_NEW);
			}
			else
			{
				newPool.Init(prefab,poolableProperties.poolSize, poolableProperties.actionWhenEmpty);
			}
			
            pools.Add(prefab, newPool);
            newPool.transform.parent = transform;
            return newPool;
        }
		
        return pools[prefab];      
    }
	
    public Pool GetPool(GameObject prefab)
    {
		return GetPool(prefab, true);
    }
	
	public Pool GetPool(GameObject prefab, bool registerIfNotYetRegistered)
	{
		if(pools.ContainsKey(prefab))
		{
			return pools[prefab];
		}
		else if(registerIfNotYetRegistered)
		{
			return Register(prefab);
		}
		
		return null;
		
	}
	
	public static GameObject Get(GameObject _prefab, Vector3 _position, Quaternion _rotation)
	{
		Poolable ret =  Instance.GetPool(_prefab).GetElement(_position,_rotation);

		if(ret != null)
		{
			return ret.gameObject;
		}
		else
			return null;
		
	}

	public static T Get<T>(GameObject _prefab, Vector3 _position, Quaternion _rotation) where T : MonoBehaviour
	{
		Poolable ret =  Instance.GetPool(_prefab).GetElement(_position,_rotation);
		if(ret != null)
		{
			return ret.GetComponent<T>();
		}
		else
		{
			return null;
		}
	}
}
