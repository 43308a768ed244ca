/*
 * Spawns a random prefab from meshesToEmit out of the shared pools at intervals drawn from
 * frequency. Each spawn gets a random offset along this object's local axes and a random lifetime.
 * Awake registers each prefab with PoolManager, and OnEnable draws the first interval.
 */
using UnityEngine;

public class MeshEmitters : MonoBehaviour {
	public GameObject[] meshesToEmit;
	public MinMax frequency;
	public MinMax lifeTime;
	public Vector3 minRandomOffset;
	public Vector3 maxRandomOffset;

	float timeCounter;
	Transform myTransform;

	// Use this for initialization
	void Awake () {
		myTransform = transform;

		foreach(GameObject go in meshesToEmit)
		{
			PoolManager.Instance.Register(go);
		}
	}

	

	void OnEnable () 
	{
		frequency.SetWithRandomValue();
	}
	void OnDisable () 
	{

	}
	// Update is called once per frame
	void Update () 
	{
		if(timeCounter >= frequency.currentValue)
		{
			frequency.SetWithRandomValue();
			timeCounter = 0.0f;

			GameObject go = meshesToEmit[Random.Range(0, meshesToEmit.Length)];

			Vector3 pos = myTransform.position 
				+ myTransform.forward * Random.Range(minRandomOffset.z,maxRandomOffset.z)
				+ myTransform.up * Random.Range(minRandomOffset.y,maxRandomOffset.y)
				+ myTransform.right * Random.Range(minRandomOffset.x,maxRandomOffset.x);

			GameObject meshEmitted = PoolManager.Instance.GetPool(go, false).GetElement(pos, Quaternion.LookRotation(myTransform.forward)).gameObject;
			// The spawned object is expected to carry an AbstractMovement. Its LifeTime later
			// deactivates the object, which makes it available in its pool again.
			meshEmitted.GetComponent<AbstractMovement>().LifeTime = lifeTime.SetWithRandomValue();
		}

		timeCounter += Time.deltaTime;
	}
}
