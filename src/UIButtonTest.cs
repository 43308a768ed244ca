/*
 * Draws an IMGUI button over the top-left 30% of the screen that loads the TestPoseEditor scene.
 */
using UnityEngine;

public class UIButtonTest : MonoBehaviour {

	void OnGUI()
	{
		if (GUI.Button(new Rect(0,0,Screen.width * 0.3f, Screen.height * 0.3f), "Go Test Scene"))
		{
			Application.LoadLevel("TestPoseEditor");
		}
	}
}
