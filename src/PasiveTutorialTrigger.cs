/*
 * Shows a passive tutorial prompt chosen by the signs of pasiveTutorialType's components. Positive
 * y gives Up and negative y gives Down. When y is zero, x and z both positive give Both, z
 * positive with x zero gives Right, and x positive with z zero gives Left. For example, (1,0,1)
 * gives Both, while (-1,0,1) or (0,0,0) logs an error. Any collider leaving hides all passive
 * arrows.
 */
using UnityEngine;

public class PasiveTutorialTrigger : AbstractTrackElement
{
	public Vector3 pasiveTutorialType;

	void OnTriggerEnter(Collider _collider)
	{
		if(_collider.CompareTag("Player"))
		{
			if(pasiveTutorialType.y > 0)
			{
				TutorialManager.Instance.Invoke("PassiveTutorialUp", 0f);
			}
			else if( pasiveTutorialType.y < 0)
			{
				TutorialManager.Instance.Invoke("PassiveTutorialDown", 0f);
			}
			else if( pasiveTutorialType.x > 0 && pasiveTutorialType.z > 0)
			{
				TutorialManager.Instance.Invoke("PassiveTutorialBoth", 0f);
			}
			else if( pasiveTutorialType.x == 0 && pasiveTutorialType.z > 0)
			{
				TutorialManager.Instance.Invoke("PassiveTutorialRight", 0f);
			}
			else if( pasiveTutorialType.x > 0 && pasiveTutorialType.z == 0)
			{
				TutorialManager.Instance.Invoke("PassiveTutorialLeft", 0f);
			}
			else
			{
				Debug.LogError("UKNOW PASIVE TUTORIAL TYPE");
			}
		}
	}

	void OnTriggerExit()
	{
		GameHud.Instance.DisableAllPasiveArrows();
	}

	public override void Initialize (){
		
	}
}
