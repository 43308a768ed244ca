/*
 * Letterboxes or pillarboxes this object's camera once, at Start, so its viewport keeps the
 * inspector aspect ratio. It shrinks either the height or the width and centres the picture.
 */
using UnityEngine;

public class CameraAspectRatioController : MonoBehaviour {
	
		#region Variables Inspector
		public Vector2 aspectRatio;
		#endregion
		#region Metodos Monobehaviour
		void Start () {
				float targetAspect= aspectRatio.x /aspectRatio.y;
				float windowAspect = (float)Screen.width/ (float)Screen.height;
				// Below 1 the window is narrower than the target. For 16:9 in a 4:3 window,
				// 1.333/1.778 = 0.75, so the height is 0.75 and y is 0.125, leaving bars at the
				// top and bottom.
				float scaleheight = windowAspect/targetAspect;
				
				Camera camera = GetComponent<Camera>();
				if(scaleheight < 1.0f)
				{  
						Rect rect = camera.rect;
						
						rect.width = 1.0f;
						rect.height = scaleheight;
						rect.x = 0;
						rect.y = (1.0f - scaleheight) / 2.0f;
						
						camera.rect = rect;
				}else
				{
						// For a 21:9 window and a 16:9 target, scaleheight is 1.3125, so the width
						// is about 0.762 and x about 0.119, leaving bars at the sides.
						float scalewidth = 1.0f / scaleheight;
						
						Rect rect = camera.rect;
						
						rect.width = scalewidth;
						rect.height = 1.0f;
						rect.x = (1.0f - scalewidth) / 2.0f;
						rect.y = 0;
						
						camera.rect = rect;
				}
		}
		#endregion
}
