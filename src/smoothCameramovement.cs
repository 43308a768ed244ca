/*
 * Each late update, places this object on the target and turns it smoothly toward the target's
 * rotation. Before turning, it resets that rotation to a base captured in Start, or to the base
 * tilted -40 degrees on x while the player is flying. OnFPClicked swaps control between this view
 * and the camera, fade and bobbing behaviours, and reports the chosen view to GameAnalytics.
 */
using UnityEngine;

public class smoothCameramovement : MonoBehaviour 
{

	public RunbotPlayer player;
	public Transform target;
	public RunbotCamera runbotCamera;
	public CameraFade cameraFade;
	public CameraBobbing cameraBobbing;

    
	/// <summary>
	/// Starts false, so the first click turns this view on and disables the other camera
	/// behaviours.
	/// </summary>
	private bool active;
	private Vector3 baseRot;
	private Vector3 baseFly;
	public float speed = 2f;
	
	// Use this for initialization
	void Start () 
	{
		baseRot = target.localEulerAngles;
		baseFly = target.localEulerAngles + new Vector3(-40,0,0);
	}
	
	
	// Update is called once per frame
	void LateUpdate () 
	{
		
		transform.position = target.position;

		if(player.currentState == RunbotPlayer.CHARACTER_STATES.Flying)
		{
		
			target.localEulerAngles = baseFly;
			// With speed 2 at 60 frames per second, each frame covers about 3% of the remaining
			// angle.
			transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, Time.deltaTime * speed);
		}
		else
		{
				target.localEulerAngles = baseRot;
				transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, Time.deltaTime * speed); 	
		}

		
		
	}

	public void OnFPClicked()
	{
		if(active)
		{
			runbotCamera.enabled = true;
			cameraFade.enabled = true;
			cameraBobbing.enabled = true;
			this.enabled = false;
			active = false;
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Game:ChangeView:0");
		}
		else
		{
			runbotCamera.enabled = false;
			cameraFade.enabled = false;
			cameraBobbing.enabled = false;
			this.enabled = true;
			active = true;
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Game:ChangeView:1");
		}
	}
}
