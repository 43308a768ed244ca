/*
 * At start, merges the meshes of all static objects under this one into a single new mesh on this
 * object's MeshFilter, using world-space matrices. It deactivates the original objects so they
 * don't render twice.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class MeshCombiner : MonoBehaviour
{
	void Start()
	{
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		
		for(int i = 0 ; i < meshFilters.Length ; ++i)
		{
			if(meshFilters[i].gameObject.isStatic)
			{
				combine[i].mesh = meshFilters[i].sharedMesh;
				combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
				meshFilters[i].gameObject.SetActive(false);
			}
		}
		
		// A new Mesh is assigned first, so the combined result goes into a fresh mesh.
		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		transform.gameObject.SetActive(true);
	}
}
