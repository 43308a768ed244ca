/*
 * Holds a serialized BezierSpline for a scene object and draws it as gizmos, yellow at all times
 * and red while selected. The spline is sampled into a cached list of points that is rebuilt only
 * when the spline's BuildNum changes, and consecutive points are joined in the object's local
 * space.
 */
using UnityEngine;


/// <summary>
/// Convenience component that allows you to model bezier splines
/// and preview them in the scene view.
/// 
/// This is a convenience component and is not required for supporting
/// bezier functions in your script.
/// 
/// For more information see:
/// http://en.wikipedia.org/wiki/Bezier_curve
/// </summary>
public class BezierSplineComponent : MonoBehaviour
{
    private Vector3[] m_drawcache;

    /// <summary>
    /// Bezier spline model
    /// </summary>
    [SerializeField()]
    BezierSpline m_spline = new BezierSpline();
    /// <summary>
    /// The build number the cache was made for. Starting at -1 forces a build on the first draw
    /// whenever the spline's BuildNum differs.
    /// </summary>
    int m_buildnum = -1;

    public BezierSpline Spline
    {
        get { return m_spline; }
    }

    void OnDrawGizmosSelected()
    {
        DrawGizmos(Color.red);
    }

    void OnDrawGizmos()
    {
        DrawGizmos(Color.yellow);
    }

    void DrawGizmos(Color color)
    {
        int bnum = this.m_spline.BuildNum;
        if (this.m_spline.GetSegmentCount() > 0)
        {
            if (this.m_buildnum != bnum)
            {
                this.m_drawcache = this.m_spline.GenerateDrawPoints(16);
                this.m_buildnum = bnum;
            }
            if (this.m_drawcache != null)
            {
                // Setting the gizmo matrix makes the cached local-space points follow the object's
                // position, rotation and scale.
                Gizmos.matrix = this.transform.localToWorldMatrix;
                Gizmos.color = color;
                Vector3 lastpt = Vector3.zero;
                Vector3 curpt = Vector3.zero;
                // Each point after the first is joined to the previous one, so n points give n-1
                // lines.
                for (int i = 0; i < this.m_drawcache.Length; i++)
                {
                    curpt = this.m_drawcache[i];
                    if (i != 0)
                    {
                        Gizmos.DrawLine(lastpt, curpt);
                    }
                    lastpt = curpt;
                }
            }
        }

    }
}
