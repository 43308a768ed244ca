/*
 * Runs one laser weapon through a load-and-fire cycle. RandomInitialization stops the weapon, sets
 * the loading effect distance, fixes the load time and loads after delay. When the weapon becomes
 * ready, it fires toward a point distance ahead of the shoot point and sets the beam time. When it
 * goes idle, it reloads. OnEnable subscribes to both events, and OnDisable unsubscribes and stops
 * the weapon.
 */
using UnityEngine;
using System.Collections;

public class TracklaserObstacle : SurpriseObstacle
{
    public WeaponAbstract laserWeapon1;

    public float delay;
    public float distance;
    public float activeTime;
    public float loadTime;

    public float triggerDistance;
    public SurpriseTrigger surpriseTrigger;


    private void Awake()
    {

    }

    public override void RandomInitialization()
    {
        laserWeapon1.Stop();
        StartCoroutine(DelayedLoad(laserWeapon1, delay));

        laserWeapon1.loadingEffect.GetComponent<TrackLaserLoadingEffect>().effectDistance = distance;

        // Setting min, max and current to one value removes any spread in load time.
        laserWeapon1.loadTime.max = loadTime;
        laserWeapon1.loadTime.min = loadTime;
        laserWeapon1.loadTime.currentValue = loadTime;
    }

    public override void Reset()
    {
        surpriseTrigger.transform.localPosition = Vector3.forward * triggerDistance;
    }


    private void  OnEnable()
    {
        laserWeapon1.OnWeaponIdle += WeaponIdleHandler;  
        laserWeapon1.OnWeaponReady += WeaponReadyHandler;   
    }

    private void  OnDisable()
    {
        laserWeapon1.OnWeaponIdle -= WeaponIdleHandler;
        laserWeapon1.OnWeaponReady -= WeaponReadyHandler;

        laserWeapon1.Stop();
    }

    private void WeaponIdleHandler(WeaponAbstract _weapon)
    {
        _weapon.Load();
        laserWeapon1.OnWeaponReady += WeaponReadyHandler;
    }

    private void WeaponReadyHandler(WeaponAbstract _weapon)
    {
        // Removed first so one ready event gives one shot; WeaponIdleHandler adds it back.
        laserWeapon1.OnWeaponReady -= WeaponReadyHandler;

        BulletAbstract bullet = _weapon.Shoot(_weapon.shootPoint.position + _weapon.shootPoint.forward * distance, this.gameObject, false);
        if (bullet != null)
        {
            // Caps the beam's miss length to the same distance as its aim point.
            bullet.GetComponent<LaserStraightBullet>().maxDistance = distance;
        }

        _weapon.SetActiveTime(activeTime);

    }

    IEnumerator DelayedLoad(WeaponAbstract _weapon, float _delay)
    {
        // With a null weapon the coroutine ends at once, without waiting.
        if (_weapon != null)
        {
            yield return new WaitForSeconds(_delay);          
            _weapon.Load();   
        }

    }
}
