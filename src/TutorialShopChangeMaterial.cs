using UnityEngine;

public class TutorialShopChangeMaterial : MonoBehaviour {

	// Use this for initialization
	void OnEnable () {
	    GetComponent<Renderer>().material.shader = Shader.Find ("ex2D/Alpha Blended");
	}
}
