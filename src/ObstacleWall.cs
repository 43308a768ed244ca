using UnityEngine;
/**
 * Implements only two ways activation of a wall, one High and Medium
 * */
public class ObstacleWall : MonoBehaviour {
	
	public Obstacle mediumWall;
	
	public void Toggle(int _top)
	{
		if(_top == 0)
		{
			this.GetComponent<Animation>().Play("Medium");
			mediumWall.obstacleType = ActionTypes.OBSTACLES.JumpWithHands;
		}
		else if(_top == 1)
		{
			this.GetComponent<Animation>()["Medium"].speed = 3;
			this.GetComponent<Animation>()["High"].speed = 5;
			this.GetComponent<Animation>().Play("Medium");
			this.GetComponent<Animation>().PlayQueued("High");
			mediumWall.obstacleType = ActionTypes.OBSTACLES.Dodge;
		}
	}
}
