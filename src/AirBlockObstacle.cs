/*
 * Obstacle that applies its inspector-set local Euler rotation after base initialization.
 */
using UnityEngine;

public class AirBlockObstacle : Obstacle
{
    public Vector3 rotation;

    public override void Initialize()
    {
        base.Initialize();
        transform.localEulerAngles = rotation;

    }
}
