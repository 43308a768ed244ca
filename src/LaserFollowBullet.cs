/*
 * A laser shot whose beam stays fixed to the exact spot it hit on a target that moves. Shoot runs
 * the base setup, then casts a ray from the origin along origin's forward axis. It stores how far
 * the hit on the target's collider lies from the target's position, applies damage and draws the
 * beam once. DrawLaser draws from the origin to the target position plus that offset, or to
 * targetPosition when there is no target. It then emits impact particles at the end of the beam,
 * facing back toward the origin.
 */
using UnityEngine;

public class LaserFollowBullet : LaserStraightBullet
{
    private Vector3 hitpointDisplacement = Vector3.zero;

    public override void Shoot( Transform _target, Transform _origin, float _damage, GameObject _source )
    {
        base.Shoot( _target, _origin, _damage, _source );

        Ray ray = new Ray( _origin.position, origin.forward );

        // The loop stops at the first hit whose collider belongs to the target. If there is no
        // such hit, the offset keeps its earlier value, which is zero on a fresh instance.
        foreach ( RaycastHit hit in Physics.RaycastAll( ray ) )
        {
            if ( hit.collider.transform == _target.transform )
            {
                // Example: with the target at (0,1,0) and a hit at (0,1.5,0.2), the offset is
                // (0,0.5,0.2). If the target moves to (3,1,0), the beam ends at (3,1.5,0.2). The
                // offset is in world space, so it does not turn with the target.
                hitpointDisplacement = hit.point - target.position;
                break;
            }
        }

        DoDamage( target );
        DrawLaser();
    }

    protected override void DrawLaser()
    {
        Vector3 originPosition = origin.position;
        Vector3 targetPositionScene = Vector3.zero;

        if ( target != null )
        {
            targetPositionScene = target.position + hitpointDisplacement;
        }
        else
        {
            targetPositionScene = targetPosition;
        }

        laserLine.SetPosition( 0, originPosition );
        laserLine.SetPosition( 1, targetPositionScene );

        instanitatedImpactParticlesTransform.position = targetPositionScene;
        // Pointing the impact particles back along the beam sprays them toward the shooter.
        instanitatedImpactParticlesTransform.forward = ( originPosition - targetPositionScene ).normalized;
        instantiatedImpactParticles.Emit( 3 );

        // The impact transform must have a first child carrying a ParticleSystem, which emits one
        // extra particle.
        instanitatedImpactParticlesTransform.GetChild( 0 ).GetComponent<ParticleSystem>().Emit( 1 );
    }
}
