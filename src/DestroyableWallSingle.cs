/*
 * The single-wall version of the mined wall: the trigger always arms its one mine and plays the
 * wall animation, and killing the mine destroys the wall through its Obstacle.
 */
using UnityEngine;

public class DestroyableWallSingle : SurpriseObstacle {
	public GameObject wall1;

	public DestroyableWallMine mine1;

	public SurpriseTrigger surpriseTrigger;
	public float triggerDistance;



	protected override void Start ()
	{
		base.Start();
		
		mine1.GetLifeModule().OnKilled += Mine1Killed;
	}
	
	public override void RandomInitialization()
	{
		ConfigureMine(mine1, wall1, true);
	}
	
	/// <summary>
	/// The mine is hidden both before and after Initialize. Then the wall clip is sampled at time 0
	/// and the wall's collider is re-enabled.
	/// </summary>
	public override void Reset()
	{
		this.gameObject.SetActive(true);
		wall1.SetActive(true);
		mine1.gameObject.SetActive(false);
		mine1.Initialize();
		surpriseTrigger.transform.localPosition = Vector3.forward * triggerDistance;
		mine1.gameObject.SetActive(false);
		wall1.GetComponent<Animation>().GetClip("CentroEscalado").SampleAnimation(wall1.gameObject, 0);

		wall1.GetComponent<Collider>().enabled = true;

	}
	
	public void Mine1Killed(GameObject _whoHasDied)
	{
		wall1.GetComponent<Obstacle>().DestroyOnCollision();
	}
	

	
	private void ConfigureMine(DestroyableWallMine _mine, GameObject _wall, bool _enable)
	{
		if(_enable)
			_wall.GetComponent<Animation>().Play();
		_mine.EnableMine(_enable);
	}
	

}
