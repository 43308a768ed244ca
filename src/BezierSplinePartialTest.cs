/*
 * Moves this object along a spline each frame. Awake builds a partial iterator with arguments 0
 * and 1 and binds it to the spline's transform, and Update advances it and applies its position
 * and tangent-facing rotation.
 */
using UnityEngine;


#pragma warning disable 0169
#pragma warning disable 0414
#pragma warning disable 0649

public class BezierSplinePartialTest : MonoBehaviour
{
	public BezierSplineComponent m_spline;
	private BaseSpline.SplineIterator m_iter;
    public float m_speed = 1f;
    public Vector3 m_up = Vector3.up;

	void Awake()
	{
        m_iter = m_spline.Spline.GetPartialIterator(0,1);
        m_iter.SetTransform(m_spline.transform);
	}

    void Update()
    {
        // The step is speed times frame time, so the advance per second does not depend on frame
        // rate.
        m_iter.Iterate(m_speed*Time.deltaTime);
        transform.position = m_iter.GetPosition();
        transform.rotation = Quaternion.LookRotation(m_iter.GetTangent(), m_up);
    }
}
