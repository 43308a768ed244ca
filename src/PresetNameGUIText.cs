/*
 * A debug-only overlay that rebuilds its text each frame from the current module name, its loaded
 * preset name and the difficulty value, one per line. In non-debug builds the object destroys
 * itself in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class PresetNameGUIText : MonoBehaviour
{
	void Awake()
	{
		if (!Debug.isDebugBuild)
			Destroy(gameObject);
	}

	void Update()
	{
		// Cleared every frame so the appends below do not pile up.
		GetComponent<GUIText>().text = string.Empty;

		if (GameDirector.Instance != null && GameDirector.Instance.currentModule != null)
		{
			GetComponent<GUIText>().text += GameDirector.Instance.currentModule.name;
		}

		if (GameDirector.Instance != null &&
            GameDirector.Instance.currentModule != null &&
            GameDirector.Instance.currentModule.CurrentLoadedPreset != null)
		{
			GetComponent<GUIText>().text += " \n" + GameDirector.Instance.currentModule.CurrentLoadedPreset.name;
		}

		GetComponent<GUIText>().text += " \n" + GameMode.Instance.difficulty.currentValue;
	}
}
