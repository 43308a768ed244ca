/*
 * Hooks AllInfoReadyHandler to the sibling BravoFacebookManager's AllInfoReadyEvent during Awake.
 */
using UnityEngine;

public class RunbotFacebookActions : MonoBehaviour {


	void Awake()
	{
		GetComponent<BravoFacebookManager>().AllInfoReadyEvent +=AllInfoReadyHandler;
	}


	void AllInfoReadyHandler()
	{
	}


	
}
