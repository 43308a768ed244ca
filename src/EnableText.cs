/*
 * Keyboard debug helper. Space turns gameObj 90 degrees about its local up axis, and A toggles
 * whether it is active.
 */
using UnityEngine;

public class EnableText : MonoBehaviour
{
	public GameObject gameObj;

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			gameObj.transform.Rotate(Vector3.up * 90);
		}


		if (Input.GetKeyDown(KeyCode.A))
		{
			// The toggle reads activeInHierarchy, so under an inactive parent each press sets the
			// object active.
			gameObj.SetActive(!gameObj.activeInHierarchy);
		}
	}
}
