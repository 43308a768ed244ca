/*
 * A mine enemy on a destroyable wall; EnableMine shows it and, when armed, turns on its collider
 * and a green flare that Update blinks.
 */
using UnityEngine;

public class DestroyableWallMine : EnemyAbstract {
	public GameObject lightFlare;

	private float timeToOff;
	private bool initialized;

	public override void OnDifficultyChange(MinMax _difficulty)
	{
		// Max life is taken from enemyLifeRange at the GameMode difficulty percentage, and the
		// passed range is not read.
		lifeModule.SetMaxLife (enemyLifeRange.SetPercentage (GameMode.Instance.difficulty.GetPercentage ()));
	}

	public void Update()
	{

		if(initialized == false)
		{
			return;
		}
		// The flare goes off at 0.5 s and comes back on at 0.7 s, when the counter restarts, so
		// each 0.7 s cycle has 0.2 s dark.
		if(timeToOff >= 0.5f)
		{
			lightFlare.gameObject.SetActive(false);
			if(timeToOff >= 0.7f)
			{
				lightFlare.gameObject.SetActive(true);
				timeToOff = 0f;
			}
		}

		timeToOff +=  Time.deltaTime;


	}

	public void EnableMine(bool _enable)
	{
		this.gameObject.SetActive(true);
		
		if(_enable)
		{
			lightFlare.SetActive(true);
			lightFlare.GetComponent<Renderer>().material.SetColor("_Color",Color.green);
			this.GetComponent<Collider>().enabled = true;
			initialized = true;
		}
		else
		{
			lightFlare.SetActive(false);
			this.GetComponent<Collider>().enabled = false;
			initialized = false;
		}
	}

	#region implemented abstract members of EnemyAbstract

	public override void RemoveFronScreen(float _timeToRemove)
	{
	}
	#endregion


}
