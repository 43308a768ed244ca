/*
 * Keeps a linked list of prefab instances parented under this object and hands out inactive ones
 * for reuse. Init fills the list, adding a Poolable by type name to instances that lack one.
 * GetElement takes the first available element or applies the empty policy. It then moves that
 * element to the end of the list and activates it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pool : MonoBehaviour
{
    public delegate void InitFunc(Poolable _element);
	
	private LinkedList<Poolable> pooledElements;
	private GameObject prefab;
	private Poolable.ACTION_WHEN_EMPTY actionWhenEmpty;

	public string poolableType;
	

	
    public void Init(GameObject _prefab, int _maxSize, Poolable.ACTION_WHEN_EMPTY _actionWhenEmpty)
    {
		prefab = _prefab;
		actionWhenEmpty = _actionWhenEmpty;

		poolableType = "Poolable";

		Poolable comp = _prefab.GetComponent<Poolable>();

		if(comp != null)
		{
			poolableType = comp.GetType().ToString();
		}

        pooledElements = new LinkedList<Poolable>();
        
		for(int i = 0; i < _maxSize; i++)
        {
			AddNewInstance();
        }
    }
   
	
	private Poolable AddNewInstance()
	{

		GameObject inst = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject; 
		
		//Get the poolable component, if it doesn't exist (the prefab doesn't inherit from poolable), add it
		Poolable poolableComp = inst.GetComponent<Poolable>();
		
		if(poolableComp == null)
		{
			System.Type type = System.Type.GetType(poolableType);
			poolableComp = inst.AddComponent(type) as Poolable;
		}
		
		pooledElements.AddLast(poolableComp);
		
		inst.transform.parent = transform;
		
		inst.SetActive(false);
		
		// Each name is the prefab name plus its index, so the third instance of a prefab named
		// Rock is Rock2.
		inst.name  = prefab.name + (pooledElements.Count - 1);

		return poolableComp;
	}
    /// <summary>
    /// Runs the callback once on each element currently in the list, whether it is active or not.
    /// </summary>
    public void Initialize(InitFunc _initMethod)
    {
        foreach (Poolable element in pooledElements)
        {
            _initMethod(element);
        }
    }
	
	
	
	public Poolable GetElement()
	{
		Poolable poolableToDelegate = null;
        
        //For each element on the pool, try to find one that is available to use
        //If an available element is found, return it
		foreach(Poolable element in pooledElements )
        {
			if(element.IsAvailable())
            {
				poolableToDelegate = element;
				break;
            }
        }
		
		//If an available element wasn't found, act according to the pool's empty policy
		if(poolableToDelegate == null)
        {
			switch(actionWhenEmpty)
			{
				case Poolable.ACTION_WHEN_EMPTY.RETURN_OLDEST:
					// RETURN_OLDEST reuses the front element, the one handed out longest ago, even
					// though it is still active.
					poolableToDelegate = pooledElements.First.Value;
				break;
				
				case Poolable.ACTION_WHEN_EMPTY.CREATE_NEW:
					poolableToDelegate = AddNewInstance();
				break;
				
				case Poolable.ACTION_WHEN_EMPTY.RETURN_NULL:
				break;
			}
        }


		if(poolableToDelegate != null)
		{
			// Moving the handed-out element to the end keeps the least recently used one at the
			// front for RETURN_OLDEST. With RETURN_NULL this block is skipped and null is
			// returned.
			pooledElements.Remove(poolableToDelegate);
			pooledElements.AddLast(poolableToDelegate);

			poolableToDelegate.gameObject.SetActive(true);
		}

		return poolableToDelegate;
	}
	
	public Poolable GetElement(Vector3 _position, Quaternion _rotation)
	{
		Poolable elementPool = GetElement();
		
		if(elementPool != null)
		{
			elementPool.transform.position = _position;
			elementPool.transform.rotation = _rotation;
		}
		
		return elementPool;
	}

	public Poolable GetElement(Vector3 _position)
	{
		Poolable elementPool = GetElement();
		
		if(elementPool != null)
		{
			elementPool.transform.position = _position;
		}
		
		return elementPool;
	}
	
	public LinkedList<Poolable> GetElements()
	{
		return pooledElements;
	}
}
