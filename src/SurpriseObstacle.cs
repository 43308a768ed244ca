/// <summary>
/// The base for triggered obstacles: Initialize only calls Reset, and RandomInitialization springs
/// the obstacle.
/// </summary>
public abstract class SurpriseObstacle : AbstractTrackElement {
	public abstract void RandomInitialization();
	public abstract void Reset();

	public override void Initialize()
	{
		Reset();
	}
}
