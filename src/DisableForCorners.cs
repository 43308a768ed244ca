/*
 * Hides its own GameObject on request and returns it so the caller can keep using it.
 */
using UnityEngine;

public class DisableForCorners : MonoBehaviour {

	public GameObject ToggleOff(){
		gameObject.SetActive(false);
		return gameObject;
	}

}
