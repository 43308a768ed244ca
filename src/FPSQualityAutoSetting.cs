/*
 * Measures frame rate after a level loads and lowers quality until enough frames are rendered.
 * Awake destroys the component when the HasSetUpQuality pref equals 1. Otherwise a coroutine waits
 * 0.3 s before Update starts counting frames over windows of timeToGatherPerformanceInfo seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FPSQualityAutoSetting : MonoBehaviour
{
	private float currentFramerate;
	public float minAcceptableFramerate = 300;
	public float timeToGatherPerformanceInfo = 4.0f; //seconds
	private float frameCount = 0;
	private float timeToStartGathering = 0;
	private bool enableQualityCheck = false;
	

	
	private void Awake()
	{
		if (PlayerPrefs.GetInt("HasSetUpQuality") == 1)
		{
			Destroy(this);
		}

		StartCoroutine(WaitForEverythingIsLoaded());
	}
	
	private void Update()
	{
		if (!enableQualityCheck)
			return;

		frameCount++;
	
		if (Time.timeSinceLevelLoad > timeToStartGathering + timeToGatherPerformanceInfo)
		{
			// With 300 fps and a 4 s window, 1200 frames are needed, so 1000 counted frames lowers
			// quality and starts a new window.
			float minFrameCountForAcceptablePerf = minAcceptableFramerate * timeToGatherPerformanceInfo;
			if (frameCount < minFrameCountForAcceptablePerf)
			{
				Debug.Log("Decrease Quality FPSQualityAutoSetting");
				ChangeQuality(false);
			}
			else
			{
				Debug.Log("Quality low enough FPSQualityAutoSetting");
				enabled = false;
			}
		}
	}
	
	private void ChangeQuality(bool _increase)
	{
		QualitySettingsConfigurator.Instance.ChangeQuality(_increase);
		// Restarting the count and start time makes the next window measure only frames at the new
		// quality.
		frameCount = 0.0f;
		timeToStartGathering = Time.timeSinceLevelLoad;
	}
	
	
	IEnumerator WaitForEverythingIsLoaded()
	{
		yield return new WaitForSeconds(0.3f);
		Debug.Log("Start checking FPSQualityAutoSetting");
		timeToStartGathering = Time.timeSinceLevelLoad;
		enableQualityCheck = true;
	}
}
