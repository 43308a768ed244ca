/*
 * Moves this object along the whole spline: Awake creates the iterator, and Update advances it,
 * places and orients the object, then records the observed speed.
 */
using UnityEngine;


#pragma warning disable 0169
#pragma warning disable 0414
#pragma warning disable 0649

public class BezierSplineTest : MonoBehaviour
{
	public BezierSplineComponent m_spline;
	private BaseSpline.SplineIterator m_iter;
    public float m_speed = 1f;
    public Vector3 m_up = Vector3.up;
    public float m_curspeed = 0.0f;

	void Awake()
	{
        m_iter = m_spline.Spline.GetIterator();
        m_iter.SetTransform(m_spline.transform);
	}

    void Update()
    {
        m_iter.Iterate(m_speed*Time.deltaTime);
        Vector3 beforepos = transform.position;
        transform.position = m_iter.GetPosition();
        transform.rotation = Quaternion.LookRotation(m_iter.GetTangent(), m_up);
		// Observed speed is the distance actually moved this frame divided by the frame time, so
		// it can differ from m_speed.
		m_curspeed = (transform.position-beforepos).magnitude/Time.deltaTime;
    }
}
