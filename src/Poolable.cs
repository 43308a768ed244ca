/*
 * Carries a pooled object's pool size and empty policy, and counts it as available whenever it is
 * inactive.
 */
using UnityEngine;

public class Poolable : MonoBehaviour 
{
	public enum ACTION_WHEN_EMPTY
	{
		RETURN_NULL,
		RETURN_OLDEST,
		CREATE_NEW
	}

	public int poolSize;
	public ACTION_WHEN_EMPTY actionWhenEmpty = ACTION_WHEN_EMPTY.CREATE_NEW;

	public virtual bool IsAvailable()
	{
		return !gameObject.activeSelf;
	}
}
