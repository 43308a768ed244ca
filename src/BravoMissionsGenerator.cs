using UnityEngine;

public class BravoMissionsGenerator : MonoBehaviour
{
	// The achievements
	public BravoMission[] _achievements;

	// The max-difficulty
	public int maxDifficulty;

	void Awake()
	{
	}
}
