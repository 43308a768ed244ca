/*
 * Every frame, this sends the HUD and main cameras to render targets. With a second display, the
 * HUD draws there at 720x1280 and the main display renders at 1024x768. Otherwise both cameras
 * share the main display at 2048x1536.
 */
using UnityEngine;

public class AirPlay : MonoBehaviour
{
	private Camera mainCamera;
	private Camera hudCamera;
	
	private void Update()
	{		
		DualDisplay();
	}
	
	private void DualDisplay()
	{
		hudCamera = GameObject.Find("HudCamera").GetComponent<Camera>();
		
		if (hudCamera != null && Display.displays.Length > 1)
		{
			Display display = Display.displays[1];
			Display.displays[1].SetRenderingResolution(720,1280);
			Display.displays[0].SetRenderingResolution(1024,768);
			hudCamera.SetTargetBuffers(display.colorBuffer, display.depthBuffer);
			Camera.main.SetTargetBuffers(Display.main.colorBuffer,Display.main.depthBuffer);
		}
		else
		{
			Display.displays[0].SetRenderingResolution(2048,1536);
			hudCamera.SetTargetBuffers(Display.main.colorBuffer, Display.main.depthBuffer);
			Camera.main.SetTargetBuffers(Display.main.colorBuffer, Display.main.depthBuffer);
		}
	}
}
