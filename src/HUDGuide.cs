/*
 * On a camera, repositions HUD elements once at Start so a layout authored for the reference size
 * in dimensions keeps its spread on the current screen aspect. Awake records the reference aspect
 * and orthographic size and warns about controlled elements whose scale is not one. FixFov scales
 * each element's local x and y by how much the visible rectangle's width and height change between
 * the reference and current aspect. When elementsToControl is empty, the direct children of this
 * transform are used instead.
 */
using UnityEngine;

public class HUDGuide : MonoBehaviour
{
	public Vector3 dimensions;
	public Transform[] elementsToControl;

	private float latestAspectRatio;
	private Camera cachedCamera;
	private float ortograhicSizeFactor;
	private float originalOrtograhicSize;

	void Awake()
	{
		cachedCamera = GetComponent<Camera>();
		ortograhicSizeFactor = 1f;
		if( cachedCamera.orthographic )
		{
			originalOrtograhicSize = cachedCamera.orthographicSize;
		}
		// For example, dimensions of (16, 9) give about 1.78.
		latestAspectRatio = dimensions.x / dimensions.y;
		if(elementsToControl.Length > 0)
		{
			foreach(Transform element in elementsToControl)
			{
				if(element.localScale != Vector3.one)
				{
					Debug.LogWarning("Object: " + element.name + " can not have scale diferent from one. Modify scale in childrens instead of parent");
				}
			}
		}else
		{
			foreach(Transform element in transform)
			{
				if(element.localScale != Vector3.one)
				{
					Debug.LogWarning("Object: " + element.name + " can not have scale diferent from one. Modify scale in childrens instead of parent");
				}
			}
		}
		if(cachedCamera.orthographic)
		{
			// For an orthographic camera this divides orthographicSize by the value just copied
			// from it, so the factor is 1.
			ortograhicSizeFactor = cachedCamera.orthographicSize/originalOrtograhicSize;
		}
	}

	void Start()
	{
		FixFov();
	}

	void FixFov()
	{
		float aspectRatio = (float)Screen.width/(float)Screen.height;
		if(aspectRatio != latestAspectRatio)
		{
			Rect latestRect = GetRect(latestAspectRatio);
			Rect rect = GetRect(aspectRatio);
			// For example, with dimensions (16, 9) on a 4:3 screen, the height stays 9 and the
			// width goes from 16 to 12. horizontalRelation is then 0.75, so an element at x = 6
			// moves to 4.5.
			float verticalRelation = rect.height/latestRect.height;
			float horizontalRelation = rect.width/latestRect.width;
			if(elementsToControl.Length > 0)
			{
				foreach(Transform element in elementsToControl)
				{
					element.localPosition = new Vector3(element.localPosition.x * horizontalRelation * ortograhicSizeFactor, element.localPosition.y * verticalRelation * ortograhicSizeFactor, element.localPosition.z);
				}
			}else
			{
				foreach(Transform element in transform)
				{
					element.localPosition = new Vector3(element.localPosition.x * horizontalRelation * ortograhicSizeFactor, element.localPosition.y * verticalRelation * ortograhicSizeFactor, element.localPosition.z);
				}
			}
			// Storing the new aspect makes a repeat call with the same screen do nothing.
			latestAspectRatio = aspectRatio;
		}
	}

	public Rect GetRect(float _aspectRatio)
	{
		// When the size has grown past the original, the width is kept at dimensions.x and the
		// height follows the aspect. Otherwise the height is kept at dimensions.y and the width
		// follows the aspect.
		if(cachedCamera.orthographicSize > originalOrtograhicSize)
		{
			float verticalDimensionsInUnits = dimensions.x/_aspectRatio;
			return new Rect(transform.position.x-dimensions.x/2, transform.position.y - verticalDimensionsInUnits/2, dimensions.x, verticalDimensionsInUnits);
		}else
		{
			float horizontalDimensionsInUnits = _aspectRatio*dimensions.y;
			return new Rect(transform.position.x-horizontalDimensionsInUnits/2, transform.position.y - dimensions.y/2, horizontalDimensionsInUnits, dimensions.y);
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// The box is shifted by half its depth so it starts at the camera and extends forward.
		Gizmos.DrawWireCube(transform.position + new Vector3(0f, 0f, dimensions.z/2), dimensions);
	}

}
