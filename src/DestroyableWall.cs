/*
 * Runs a three-wall obstacle where each wall can carry a mine. When the SurpriseTrigger fires,
 * RandomInitialization picks which walls are armed, plays their animation and arms their mines.
 * Start subscribes to each mine's OnKilled, so killing a mine calls DestroyOnCollision on the
 * matching wall's Obstacle. Reset, which SurpriseObstacle.Initialize calls, restores the walls and
 * hides the mines.
 */
using UnityEngine;

public class DestroyableWall : SurpriseObstacle {
	public GameObject wall1;
	public GameObject wall2;
	public GameObject wall3;

	public DestroyableWallMine mine1;
	public DestroyableWallMine mine2;
	public DestroyableWallMine mine3;

	public SurpriseTrigger surpriseTrigger;
	public float triggerDistance;

	/// <summary>
	/// Each row marks walls 1 to 3 as armed (1) or unarmed (0), and no row is all zeros. For
	/// example, index 4 gives {0,0,1}, which arms only wall3.
	/// </summary>
	private int[][] threeWallsCombinations =
	{
		new int[]{ 1, 1, 1 },
		new int[]{ 0, 1, 1 },
		new int[]{ 1, 0, 1 },
		new int[]{ 1, 1, 0 },
		new int[]{ 0, 0, 1 },
		new int[]{ 0, 1, 0 },
		new int[]{ 1, 0, 0 },
	};

	protected override void Start ()
	{
		base.Start();

		mine1.GetLifeModule().OnKilled += Mine1Killed;
		mine2.GetLifeModule().OnKilled += Mine2Killed;
		mine3.GetLifeModule().OnKilled += Mine3Killed;
	}
	
	public override void RandomInitialization()
	{
		int[] combination = threeWallsCombinations[Random.Range(0, threeWallsCombinations.Length)];
		ConfigureMine(mine1, wall1, combination[0] == 1);
		ConfigureMine(mine2, wall2, combination[1] == 1);
		ConfigureMine(mine3, wall3, combination[2] == 1);
	}

	/// <summary>
	/// Mines are initialized before being hidden, and the wall clip is sampled at time 0 to undo
	/// any pose left from a previous play.
	/// </summary>
	public override void Reset()
	{
		wall1.gameObject.SetActive(true);
		wall2.gameObject.SetActive(true);
		wall3.gameObject.SetActive(true);
		mine1.Initialize();
		mine2.Initialize();
		mine3.Initialize();
		wall1.GetComponent<Animation>().GetClip("CentroEscalado").SampleAnimation(wall1, 0);
		wall2.GetComponent<Animation>().GetClip("CentroEscalado").SampleAnimation(wall2, 0);
		wall3.GetComponent<Animation>().GetClip("CentroEscalado").SampleAnimation(wall3, 0);
		mine1.gameObject.SetActive(false);
		mine2.gameObject.SetActive(false);
		mine3.gameObject.SetActive(false);
		surpriseTrigger.transform.localPosition = Vector3.forward * triggerDistance;

		wall1.GetComponent<Collider>().enabled = true;
		wall2.GetComponent<Collider>().enabled = true;
		wall3.GetComponent<Collider>().enabled = true;

	}

	private void Mine1Killed(GameObject _whoHasDied)
	{
		wall1.GetComponent<Obstacle>().DestroyOnCollision();
		Killed();
	}

	private void Mine2Killed(GameObject _whoHasDied)
	{
		wall2.GetComponent<Obstacle>().DestroyOnCollision();
		Killed();
	}

	private void Mine3Killed(GameObject _whoHasDied)
	{
		wall3.GetComponent<Obstacle>().DestroyOnCollision();
		Killed();
	}

	/// <summary>
	/// An unarmed mine is still activated by EnableMine, but with its flare and collider off.
	/// </summary>
	private void ConfigureMine(DestroyableWallMine _mine, GameObject _wall, bool _enable)
	{
		if(_enable)
			_wall.GetComponent<Animation>().Play();
		_mine.EnableMine(_enable);
	}

	private void Killed()
	{ 
	}

	void Update () 
	{	
		// R destroys all three walls through the kill handlers, and T resets the obstacle.
		if(Input.GetKeyDown(KeyCode.R))
		{
			Mine1Killed(this.gameObject);
			Mine2Killed(this.gameObject);
			Mine3Killed(this.gameObject);
		}
		if(Input.GetKeyDown(KeyCode.T))
		{
			Reset();
		}
	}
	
}
