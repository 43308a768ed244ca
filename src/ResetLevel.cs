/*
 * Draws a Reset button that reloads the currently loaded scene.
 */
using UnityEngine;

public class ResetLevel : MonoBehaviour {

	void OnGUI()
	{
		if(GUILayout.Button("Reset")){
			Application.LoadLevel(Application.loadedLevel);
		}
	
	}
}
