/*
 * Static GameObject helpers. One sets an object active or inactive, and on activation also forces
 * all its descendants and ancestors active. The other returns the size of a mesh's bounds.
 */
using UnityEngine;

public static class BravoTransformMethods
{
	public static void BravoSetActiveRecursively(GameObject _who, bool _state)
	{
		_who.SetActive(_state);
		if(_state)
		{
			//Activate the hijos
			foreach(Transform auxtransform in _who.GetComponentsInChildren<Transform>(true))
			{
				auxtransform.gameObject.SetActive(true);
			}
			//Activate the parents
			Transform transform = _who.transform.parent;
			// Marks the child of the current ancestor that lies on the path just walked, so that
			// child is skipped among the siblings.
			Transform oldTransformMarker = transform;
			while(transform != null)
			{
				foreach(Transform auxPadre in transform)
				{
					if(auxPadre.GetInstanceID() != oldTransformMarker.GetInstanceID() && auxPadre.GetInstanceID() != _who.transform.GetInstanceID())
					{
						// Siblings off the path are set to their own activeInHierarchy value.
						auxPadre.gameObject.SetActive(auxPadre.gameObject.activeInHierarchy);
					}
				}
				// Each ancestor up to the root is switched on.
				transform.gameObject.SetActive(true);
				oldTransformMarker = transform;
				transform = transform.parent;
			}
		}
	}

	public static Vector3 GetObjectDimensions(GameObject _target)
	{
		MeshFilter auxFilter = _target.GetComponent<MeshFilter>();
		Mesh auxMesh = auxFilter != null ? auxFilter.mesh : null;
		// With no MeshFilter or no mesh, this logs an error and returns Vector3.zero. Otherwise it
		// returns the mesh's local bounds size, without the transform's scale.
		if(auxMesh == null)
		{
			Debug.LogError("The object: " + _target.name + " doesn't have a mesh attached");
			return Vector3.zero;
		}else
		{
			return auxMesh.bounds.size;
		}
	}
	
}
