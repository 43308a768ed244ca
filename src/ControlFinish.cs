/*
 * Marks the tutorial finished through the TutorialManager singleton when FinishFlyTuto is called.
 */
using UnityEngine;
using SMTool; 

public class ControlFinish : MonoBehaviour
{
    public ControlFinish()
	{
	}

    public void FinishFlyTuto()
    {
        TutorialManager.Instance.SetTutorialFinish();
    }
}
