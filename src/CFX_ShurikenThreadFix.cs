/*
 * Holds back emission on every particle system in the hierarchy for one frame after Awake, then
 * re-enables them and starts them all together.
 */
using System.Collections;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour {

	private ParticleSystem[] systems;
	
	void Awake () {
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in systems){
			ps.enableEmission = false;
		}
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame () {
		yield return null;
		foreach (ParticleSystem ps in systems){
			ps.enableEmission = true;
			ps.Play ();
		}
	}
}
