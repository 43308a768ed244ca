/*
 * Draws two buttons at the top left, each a tenth of the screen wide and tall, and each loads its
 * own named scene.
 */
using UnityEngine;

public class ChangeLevelDemo : MonoBehaviour {
	
	private void OnGUI()
	{
		if ( GUI.Button (new Rect( 0, 0, Screen.width/10, Screen.height/10), "Fly"))
		{
			Application.LoadLevel("SampleTest");
		}
		
		if ( GUI.Button (new Rect( Screen.width/10, 0, Screen.width/10, Screen.height/10), "Azoteas"))
		{
			Application.LoadLevel("Ciudad_Azoteas");
		}
	}
}
