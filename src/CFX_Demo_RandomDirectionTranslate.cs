/*
 * Sends the object drifting in a random direction at a constant speed, with gravity optionally
 * added as a further displacement every frame.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour {
	public bool gravity = false;
	
	private Vector3 dir;
	
	public float speed = 30f;
	
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;

	// Use this for initialization
	void Start () {
		this.dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)).normalized;
		// Scaling by axis keeps only the components where axis is nonzero, so the default forward
		// axis leaves only the z part before baseDir is added.
		dir.Scale (axis);
		dir += baseDir;
	}
	
	// Update is called once per frame
	void Update () {
		this.transform.Translate(dir * speed * Time.deltaTime);
		if (gravity){
			this.transform.Translate (Physics.gravity * Time.deltaTime);
		}
	}
}
