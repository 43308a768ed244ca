/*
 * Prepares the pose editor's canvas once the scene is ready by hiding the blocker and tutorial and
 * showing the background. If a scene transition object exists it waits for the loader's event,
 * otherwise it does this at once. The close and cancel buttons log analytics events, and close
 * also returns to the main menu.
 */
using UnityEngine;

public class CanvasPoseEditor : MonoBehaviour
{
	public GameObject background;
	public GameObject blocker;
	public ChangeStateInfoTuto tuto;

	void OnEnable()
	{
		RunbotSceneTransition sceneTransition = FindObjectOfType<RunbotSceneTransition>();

		if(sceneTransition != null)
		{
			SceneLoader.OnSceneLoaded += HandleOnSceneLoaded;
		}
		else
		{
			HandleOnSceneLoaded();
		}
	}

	private void HandleOnSceneLoaded()
	{
		// Unsubscribing first makes the handler run only once, whether the event or a direct call
		// triggered it.
		SceneLoader.OnSceneLoaded -= HandleOnSceneLoaded;

		blocker.SetActive(false);
		background.SetActive(true);
		tuto.gameObject.SetActive(false);
	}

	public void OnCloseButtonPressed()
	{
		SceneLoader.LoadScene("MainMenu", false, null);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Picture:End");
	}

	public void OnCancelButtonPressed()
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Picture:Cancel");
	}
}
