using UnityEngine;

public class ClearAudioSourceByLanguage : MonoBehaviour {

	/// <summary>
	/// Each time the object is enabled, clears the audio event's clip when Japanese is the loaded
	/// language.
	/// </summary>
	void OnEnable () 
	{
		if (LocalizationManager.getInstance().getLanguageLoaded() == "Japanese") {
			GetComponent<USPlayAudioEvent>().audioClip = null;
		}
	}
}
