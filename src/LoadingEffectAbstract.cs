/*
 * Base for weapon charge-up visuals, started through Initialize with a duration.
 */
using UnityEngine;

public abstract class LoadingEffectAbstract : MonoBehaviour {
	protected float duration;
	protected float currentDuration;
	
	public abstract void Initialize(WeaponAbstract _sourceWeapon, float _duration);
}
