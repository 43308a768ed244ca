/*
 * Draws three stacked 200x50 IMGUI debug buttons for interstitial ads, starting at x 200.
 */
using UnityEngine;

public class JalvazoAds : MonoBehaviour {

	void OnGUI()
	{
		if (GUI.Button(new Rect(200,0, 200, 50), "Cache Intersitial"))
			{}

		if (GUI.Button(new Rect(200,50, 200, 50), "Launch Intersitial"))
			{}
		
		if (GUI.Button(new Rect(200,100, 200, 50), "Force Launch Intersitial"))
			{}



	}
}
