/*
 * Steps through a list of tutorial panels, restarting from the first panel each time it is
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeStateInfoTuto : MonoBehaviour
{
    public List<GameObject> tutos;

	private GameObject currentTuto;

	void OnEnable()
    {
        currentTuto = tutos[0];
	}

    public void ChangeNextTuto()
    {
        // Hides the current panel, shows the next one and logs its index; on the last panel it
        // only hides it and leaves currentTuto unchanged.
        for (int i = 0; i < tutos.Count; i++)
        {
            if(tutos[i] == currentTuto)
            {
                currentTuto.SetActive(false);
                if (i + 1 < tutos.Count)
                {
                    currentTuto = tutos[i + 1];
                    currentTuto.SetActive(true);
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:Picture:" + (i + 1));
                }

                break;
            }
        }
    }
}
