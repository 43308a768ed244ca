/*
 * Destroys the object in the first frame it has no children left.
 */
using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if (this.transform.GetChildCount() == 0){
			GameObject.Destroy (this.gameObject);
		}
	}
}
