/*
 * Keeps its GameObject alive across scene loads, starting from its first frame.
 */
using UnityEngine;

public class WorkInProgress : MonoBehaviour {

	void Start () {
		DontDestroyOnLoad (this.gameObject);
	}
}
