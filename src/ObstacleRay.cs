/*
 * Shows or hides the top and bottom rays and sets the parent Obstacle's type to match.
 */
using UnityEngine;


/**
 * Rays of movable bridge to be active
 */
public class ObstacleRay : MonoBehaviour {

	public GameObject topRay;
	public GameObject bottomRay;
	
	private Obstacle obstacle; //Father


	
	private void Awake()
	{
		 obstacle = this.transform.parent.GetComponent<Obstacle>();
	}
	
	/**
	 * 1 true | 0 false
	 */ 
	public void Toggle(int _topRay, int _bottomRay)
	{
		// A value of 1 shows a ray and any other value hides it. A shown bottom ray makes the
		// obstacle Dodge, and a hidden one makes it SlideUnder.
		if(_topRay == 1)
		{
			topRay.SetActive(true);
		}
		else
		{
			topRay.SetActive(false);
		}

		if(_bottomRay == 1)
		{
			bottomRay.SetActive(true);
			obstacle.obstacleType = ActionTypes.OBSTACLES.Dodge;
		}
		else
		{
			bottomRay.SetActive(false);
			
			if(obstacle == null)
			{
				obstacle = this.transform.parent.GetComponent<Obstacle>();
			}
			
			obstacle.obstacleType = ActionTypes.OBSTACLES.SlideUnder;
		}
	}
}
