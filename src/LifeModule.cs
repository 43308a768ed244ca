/*
 * Tracks a health value clamped between zero and maxLife. Each change made through SetLife raises
 * OnLifeModified, and OnKilled is raised when damage or a collision count reaches zero. Damage is
 * ignored while GameMode is in intro mode.
 */
using UnityEngine;

public class LifeModule : MonoBehaviour {
	public float maxLife;
	
	private float currentLife;

    public delegate void Killed(GameObject _killed);
    public event Killed OnKilled;

    public delegate void LifeModified(float _currentValue, GameObject _source);
    public event LifeModified OnLifeModified;
	
	private void Awake() {
		currentLife = maxLife;
	}
	
	public void AddLife(float _lifeQuantity, GameObject _source) {
		if (_lifeQuantity < 0) {
			Debug.LogError("Use positive life quantity");
			return;
		}
		
		SetLife(currentLife + _lifeQuantity, _source);
	}
	
	public void LossLife(float _lifeQuantity, GameObject _source) {
		if (!GameMode.Instance.IntroMode) {
			SetLife(currentLife - _lifeQuantity, _source);
			
			// After clamping, zero is the only value that passes. Each further hit at zero raises
			// OnKilled again.
			if (currentLife <= 0) {
				currentLife = 0;

				if (OnKilled != null) {
					OnKilled(_source);
				}
			}
		}
	}
	
	public float GetPercentage() {
		// A maxLife of zero gives a non-finite result.
		return currentLife / maxLife;
	}
	
	public float GetLife() {
		return currentLife;
	}
	
	public void SetLife(float _life, GameObject _source) {
		currentLife = Mathf.Clamp(_life, 0, maxLife);

		if (OnLifeModified != null) {
			OnLifeModified(currentLife, _source);
		}
	}
	
	public void SetMaxLife(float _maxLife) {
		maxLife = _maxLife;
		currentLife = _maxLife;
	}
	
	public void Reset() {
		SetLife(maxLife, gameObject);
	}

	public void KillBotByCollisions(GameObject _source, float numcollisionsReceived) 
	{
		SetLife(numcollisionsReceived, _source);

		// The count is truncated before the test, so 0.9 kills while life stays at 0.9.
		if (((int)numcollisionsReceived <=  0) && OnKilled != null) 
		{
			OnKilled(_source);
		}
	}

}
