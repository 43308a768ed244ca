/*
 * Renders the photo camera into a 1280x720 texture, passes it to listeners, posts it as a JPEG to
 * Facebook with a caption, and logs GameAnalytics events for taking, sharing and retaking.
 * TakePhoto starts the coroutine that fills image and raises OnLoaded. Share encodes image, so a
 * photo must be taken first. Share and Repeat both raise OnSharedOrNot. When the post finishes,
 * PostUpdateComplete replaces the posting pop-up with the completion pop-up.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using GameAnalyticsSDK;

public class PoseStore : MonoBehaviour
{
	public LayerMask renderMask;
	public Camera cameraPhoto;
	public GameObject postingPopUp;
	public GameObject completePopUp;
	public GameObject backGround;
	public Texture2D image;

	private bool test = false;

	public delegate void OnLoadedDelegate(Texture2D image);
	/// <summary>
	/// Raised once per capture, with the new texture as its argument.
	/// </summary>
	public event OnLoadedDelegate OnLoaded;

	public delegate void OnSharedDelegate();
	public event OnSharedDelegate OnSharedOrNot;

	void Start()
	{

	
	}

	// Update is called once per frame
	void Update()
	{



	}

	void OnGUI()
	{

	}

	/// <summary>
	/// TakeScreenShot finishes the capture at once. Yielding the texture makes Unity wait one frame
	/// before listeners receive it.
	/// </summary>
	IEnumerator TakeScreenShotCoorutine(Camera camera, int with, int height, LayerMask layerMask)
	{

		image = ScreenShotUtils.TakeScreenShot(camera, with, height, layerMask);

		yield return image;
	
		if (OnLoaded != null)
		{
			OnLoaded(image);
		}
	}

	/// <summary>
	/// This is the completion callback given to postImage. An arg1 of "error" logs Share:0, and any
	/// other value logs Share:1.
	/// </summary>
	void PostUpdateComplete(string arg1, object arg2)
	{
		postingPopUp.SetActive(false);
		completePopUp.SetActive(true);
	
		if (arg1 == "error")
		{
			GameAnalytics.NewDesignEvent("Picture:Share:0");
		} 
		else
		{
			GameAnalytics.NewDesignEvent("Picture:Share:1");
		}
	
	
		GameAnalytics.SetCustomDimension01("Share");
	}

	public void OnOkPressed()
	{
		Application.LoadLevel("MainMenu");
	}

	public void TakePhoto()
	{
		StartCoroutine(TakeScreenShotCoorutine(cameraPhoto, 1280, 720, renderMask));

		GameAnalytics.NewDesignEvent("Picture:Take");
	}

	public void Share()
	{
		byte[] texBytes = image.EncodeToJPG();
	
		// The caption names the last player surpassed when the save data holds one. Otherwise it
		// uses a generic line.
		if (!string.IsNullOrEmpty(Blackboard.Instance.saveData.lastPlayerSurpassedName))
		{
			Facebook.instance.postImage(texBytes, "I'm ahead of " + Blackboard.Instance.saveData.lastPlayerSurpassedName + " in Runbot", PostUpdateComplete);
		}
		else
		{
			Facebook.instance.postImage(texBytes, "My robot Runbot", PostUpdateComplete);
		}
	
		backGround.SetActive(false);
		postingPopUp.SetActive(true);
		if (OnSharedOrNot != null)
		{
			OnSharedOrNot();
		}
	}

	public void Repeat()
	{
		if (OnSharedOrNot != null)
		{
			OnSharedOrNot();
		}

		GameAnalytics.NewDesignEvent("Picture:Retake");
	}
}
