/*
 * Raises one to three ObstacleWalls to medium or high when triggered. Which walls are assigned
 * decides which pattern table is used. Reset samples each wall's clips back to time 0, reactivates
 * the walls and places the trigger.
 */
using UnityEngine;

public class SurpriseWallMultiObstacle : SurpriseObstacle 
{
	public ObstacleWall obstacleWall1;
	public ObstacleWall obstacleWall2;
	public ObstacleWall obstacleWall3;

	public SurpriseTrigger surpriseTrigger;
	/// <summary>
	/// The default of -14 puts the trigger 14 units behind, along local forward.
	/// </summary>
	public float triggerDistance = -14;

	/// <summary>
	/// new int[2] is {0,0}, so the first row makes both walls medium.
	/// </summary>
	private int[][] twoWallsCombinations =
	{
		new int[2],
		new int[]{ 1, 0 },
		new int[]{ 0, 1 },
	};

	/// <summary>
	/// The first row is all zeros. For example, index 4 gives {1,0,1}: walls 1 and 3 go high and
	/// wall 2 stays medium.
	/// </summary>
	private int[][] threeWallsCombinations =
	{
		new int[3],
		new int[]{ 1, 0, 0 },
		new int[]{ 0, 0, 1 },
		new int[]{ 0, 1, 0 },
		new int[]{ 1, 0, 1 }
	};

	public override void RandomInitialization()
	{
        // Walls are filled in order; any other null pattern, such as wall1 missing, changes
        // nothing.
        if (obstacleWall1 != null && obstacleWall2 == null && obstacleWall3 == null)
        {
			float randomValue = Random.Range (0, 1f);
			// Half the time the wall goes medium; otherwise it goes high.
			if (randomValue <= 0.5f) {
				obstacleWall1.Toggle (0);
			} else if (randomValue > 0.5f) {
				obstacleWall1.Toggle (1);
			}
        }
        else if (obstacleWall1 != null && obstacleWall2 != null && obstacleWall3 == null)
        {
			int randomChoice = Random.Range(0, twoWallsCombinations.Length);
			int[] combination = twoWallsCombinations[randomChoice];
			obstacleWall1.Toggle(combination[0]);
			obstacleWall2.Toggle(combination[1]);
        }
        else if (obstacleWall1 != null && obstacleWall2 != null && obstacleWall3 != null)
        {
			int randomChoice = Random.Range(0, threeWallsCombinations.Length);
			int[] combination = threeWallsCombinations[randomChoice];
			obstacleWall1.Toggle(combination[0]);
			obstacleWall2.Toggle(combination[1]);
			obstacleWall3.Toggle(combination[2]);
        }
	}

	public override void Reset()
	{
		ResetAnimation(obstacleWall1);
		ResetAnimation(obstacleWall2);
		ResetAnimation(obstacleWall3);
		if(obstacleWall1 != null)
		{
			obstacleWall1.gameObject.SetActive(true);
		}
		if(obstacleWall2 != null)
		{
			obstacleWall2.gameObject.SetActive(true);
		}
		if(obstacleWall3 != null)
		{
			obstacleWall3.gameObject.SetActive(true);
		}
		surpriseTrigger.transform.localPosition = Vector3.forward * triggerDistance;
	}

	private void ResetAnimation(ObstacleWall _obstacleWall)
	{
		// Skips null walls, so Reset can pass walls that are not assigned.
		if (_obstacleWall != null) 
		{
			_obstacleWall.GetComponent<Animation>().GetClip("Medium").SampleAnimation(_obstacleWall.gameObject, 0);
			_obstacleWall.GetComponent<Animation>().GetClip("High").SampleAnimation(_obstacleWall.gameObject, 0);
		}
	}

    void Update()
    {
        // Some debug input signals if needed.

        if (Input.GetKeyDown(KeyCode.Space))
        {
			// Space resets only wall1's clips.
			ResetAnimation(obstacleWall1);
        }
    }
}
