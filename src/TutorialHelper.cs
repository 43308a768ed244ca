/*
 * Captures the renderer's instance material in Awake; each LateUpdate restores its original shader
 * and reassigns it, overriding later changes.
 */
using UnityEngine;

public class TutorialHelper : MonoBehaviour {

	Material copiedMaterial;
	Shader originalShader;
	void Awake()
	{
		copiedMaterial = GetComponent<Renderer>().material;
		originalShader = GetComponent<Renderer>().material.shader;
	}
	
	void LateUpdate()
	{
		copiedMaterial.shader = originalShader;
		GetComponent<Renderer>().material = copiedMaterial;
	}
}
