/*
 * The game's rewarded-video wrapper over the Fyber plug-in. RewardedVideoRequest asks the plug-in
 * for a rewarded video and shows it as soon as one is available. The screens that want the reward
 * listen to FyberCallback themselves (AdFinished, AdNotAvailable, RequestFail, ...). One persistent
 * object carries it, made on first use.
 */
using UnityEngine;
using FyberPlugin;

public class FyberManager : MonoBehaviour
{
	private static FyberManager instance;

	private bool waitingForRewardedVideo;

	public static FyberManager Instance
	{
		get
		{
			if (instance == null)
			{
				// AddComponent runs Awake at once, which sets instance and listens to the plug-in.
				instance = new GameObject("FyberManager").AddComponent<FyberManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}

		DontDestroyOnLoad(gameObject);

		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
	}

	void OnDestroy()
	{
		FyberCallback.AdAvailable -= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;

		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Asks for a rewarded video; the one that comes is started at once.
	/// </summary>
	public void RewardedVideoRequest()
	{
		waitingForRewardedVideo = true;
		RewardedVideoRequester.Create().Request();
	}

	private void OnAdAvailable(Ad _ad)
	{
		if (_ad.AdFormat == AdFormat.REWARDED_VIDEO && waitingForRewardedVideo)
		{
			waitingForRewardedVideo = false;
			_ad.Start();
		}
	}

	private void OnAdNotAvailable(AdFormat _format)
	{
		if (_format == AdFormat.REWARDED_VIDEO)
		{
			waitingForRewardedVideo = false;
			Debug.Log("[FyberManager] No rewarded video available.");
		}
	}

	private void OnRequestFail(RequestError _error)
	{
		waitingForRewardedVideo = false;
		Debug.Log("[FyberManager] Rewarded video request failed: " + _error);
	}
}
