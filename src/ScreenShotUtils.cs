/*
 * Renders one frame of a camera, showing only the layers of the given mask, into an offscreen
 * RenderTexture of the given size and copies it into a new RGB24 Texture2D. Afterwards it destroys
 * the RenderTexture and restores the camera's previous target texture and culling mask.
 */
using UnityEngine;

public static class ScreenShotUtils
{
	public static GameObject cameraPrefab;

	public static Texture2D TakeScreenShot(Camera camera, int resWidth, int resHeight, LayerMask _renderMask)
	{
		LayerMask originalCullingMask = camera.cullingMask;

		RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
		RenderTexture originalTarget = camera.targetTexture;
		camera.targetTexture = rt;
		camera.cullingMask = _renderMask;
		Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		// ReadPixels reads from RenderTexture.active, so rt must be made active after rendering
		// and before reading. Apply then uploads the copied pixels.
		camera.Render();
		RenderTexture.active = rt;
		screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
		screenShot.Apply();
		camera.targetTexture = null;
		RenderTexture.active = null;
		Object.Destroy(rt);

		camera.cullingMask = originalCullingMask;
		camera.targetTexture = originalTarget;
	
		return screenShot;
	}
}
