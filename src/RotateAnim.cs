/*
 * Spins its object each frame by speed, read as degrees per second about each local axis.
 */
using UnityEngine;

public class RotateAnim : MonoBehaviour
{
    public Vector3 speed;

    Transform myTransform;

    void Start()
    {
        myTransform = transform;
    }

    void Update()
    {
        myTransform.Rotate( speed * Time.deltaTime );
    }
}
