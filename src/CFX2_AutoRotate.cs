/*
 * Spins the object continuously, with speed giving degrees per second around each local axis.
 */
using UnityEngine;

public class CFX2_AutoRotate : MonoBehaviour {

	public Vector3 speed = new Vector3(0,40,0);

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		this.transform.Rotate(speed * Time.deltaTime);
	}
}
