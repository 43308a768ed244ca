// Stand-in for the spline package: BaseSpline with its distance-based SplineIterator, and
// BezierSpline, a chain of cubic Bezier segments measured by sampling.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spline
{
    // Some game files import this namespace; the package's types sit in the global namespace.
    static class NamespaceMarker { }
}

/// <summary>A curve walked by distance along it. An iterator keeps a distance (its offset) and
/// wraps it by the spline's WrapMode.</summary>
[Serializable]
public abstract class BaseSpline
{
    public enum SplineWrapMode { Once, Loop, PingPong, Repeat }

    public SplineWrapMode WrapMode = SplineWrapMode.Once;

    /// <summary>The length along the curve.</summary>
    public abstract float Length { get; }

    /// <summary>Goes up each time the curve's data changes and is measured anew.</summary>
    public abstract int BuildNum { get; }

    public abstract int GetSegmentCount();

    /// <summary>The distance along the curve at which control point index stands.</summary>
    protected abstract float DistanceAtPoint(int index);

    protected abstract Vector3 PositionAtDistance(float distance);

    protected abstract Vector3 TangentAtDistance(float distance);

    /// <summary>Walks the whole curve.</summary>
    public SplineIterator GetIterator() { return new SplineIterator(this, 0, -1); }

    /// <summary>Walks the part of the curve from control point startIndex to control point endIndex.</summary>
    public SplineIterator GetPartialIterator(int startIndex, int endIndex) { return new SplineIterator(this, startIndex, endIndex); }

    public class SplineIterator
    {
        readonly BaseSpline spline;
        readonly int startIndex, endIndex;
        float offset;
        Transform transform;

        internal SplineIterator(BaseSpline spline, int startIndex, int endIndex)
        {
            this.spline = spline;
            this.startIndex = startIndex;
            this.endIndex = endIndex;
        }

        /// <summary>Positions and tangents are then given in that transform's world space.</summary>
        public void SetTransform(Transform transform) { this.transform = transform; }

        /// <summary>Puts the iterator at this distance from its start.</summary>
        public void SetOffset(float offset) { this.offset = offset; }

        /// <summary>Moves the iterator on by this distance.</summary>
        public void Iterate(float distance) { offset += distance; }

        void Place(out float distance, out bool backwards)
        {
            float start = spline.DistanceAtPoint(startIndex);
            float end = endIndex < 0 ? spline.Length : spline.DistanceAtPoint(endIndex);
            float len = Mathf.Max(0f, end - start);
            backwards = false;
            float pos = offset;
            if (len <= 0f) pos = 0f;
            else
            {
                switch (spline.WrapMode)
                {
                    case SplineWrapMode.Loop:
                    case SplineWrapMode.Repeat:
                        pos = pos - Mathf.Floor(pos / len) * len;
                        break;
                    case SplineWrapMode.PingPong:
                        float lap = Mathf.Floor(pos / len);
                        pos = pos - lap * len;
                        if (((int)lap & 1) == 1) { pos = len - pos; backwards = true; }
                        break;
                    default:
                        pos = Mathf.Clamp(pos, 0f, len);
                        break;
                }
            }
            distance = start + pos;
        }

        public Vector3 GetPosition()
        {
            Place(out float distance, out bool backwards);
            Vector3 p = spline.PositionAtDistance(distance);
            return transform != null ? transform.TransformPoint(p) : p;
        }

        /// <summary>The unit direction of travel at the iterator.</summary>
        public Vector3 GetTangent()
        {
            Place(out float distance, out bool backwards);
            Vector3 t = spline.TangentAtDistance(distance);
            if (backwards) t = -t;
            return transform != null ? transform.TransformDirection(t).normalized : t;
        }
    }
}

/// <summary>Control points joined by cubic Bezier segments: segment i runs from points[i].position
/// with handle position+outTangent to points[i+1].position with handle position+inTangent.</summary>
[Serializable]
public class BezierSpline : BaseSpline
{
    [Serializable]
    public class BezierPoint
    {
        public Vector3 position;
        public Vector3 inTangent;
        public Vector3 outTangent;

        public BezierPoint() { }

        public BezierPoint(Vector3 position, Vector3 inTangent, Vector3 outTangent)
        {
            this.position = position;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    const int Samples = 32;

    public List<BezierPoint> points = new List<BezierPoint>();

    int buildNum;
    int builtSignature;
    bool built;
    float[][] cumulative = new float[0][];
    float[] segmentStart = new float[1];
    float length;

    public override int BuildNum { get { Build(); return buildNum; } }

    public override float Length { get { Build(); return length; } }

    public override int GetSegmentCount() { return points == null ? 0 : Math.Max(0, points.Count - 1); }

    int Signature()
    {
        HashCode hash = new HashCode();
        hash.Add(points.Count);
        foreach (BezierPoint p in points)
        {
            if (p == null) { hash.Add(0); continue; }
            hash.Add(p.position.x); hash.Add(p.position.y); hash.Add(p.position.z);
            hash.Add(p.inTangent.x); hash.Add(p.inTangent.y); hash.Add(p.inTangent.z);
            hash.Add(p.outTangent.x); hash.Add(p.outTangent.y); hash.Add(p.outTangent.z);
        }
        return hash.ToHashCode();
    }

    /// <summary>Measures the segments again when the points changed since the last time.</summary>
    void Build()
    {
        if (points == null) points = new List<BezierPoint>();
        int signature = Signature();
        if (built && signature == builtSignature) return;
        built = true;
        builtSignature = signature;
        buildNum++;
        int count = GetSegmentCount();
        cumulative = new float[count][];
        segmentStart = new float[count + 1];
        float total = 0f;
        for (int s = 0; s < count; s++)
        {
            float[] table = new float[Samples + 1];
            Vector3 prev = Evaluate(s, 0f);
            for (int k = 1; k <= Samples; k++)
            {
                Vector3 p = Evaluate(s, k / (float)Samples);
                table[k] = table[k - 1] + (p - prev).magnitude;
                prev = p;
            }
            cumulative[s] = table;
            segmentStart[s] = total;
            total += table[Samples];
        }
        segmentStart[count] = total;
        length = total;
    }

    void Controls(int segment, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3)
    {
        BezierPoint a = points[segment] ?? new BezierPoint(), b = points[segment + 1] ?? new BezierPoint();
        p0 = a.position;
        p1 = a.position + a.outTangent;
        p2 = b.position + b.inTangent;
        p3 = b.position;
    }

    Vector3 Evaluate(int segment, float t)
    {
        Controls(segment, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3);
        float u = 1f - t;
        return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
    }

    Vector3 Derivative(int segment, float t)
    {
        Controls(segment, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3);
        float u = 1f - t;
        Vector3 d = (p1 - p0) * (3f * u * u) + (p2 - p1) * (6f * u * t) + (p3 - p2) * (3f * t * t);
        if (d.sqrMagnitude < 1e-10f) d = p3 - p0;
        return d.sqrMagnitude < 1e-10f ? Vector3.forward : d.normalized;
    }

    /// <summary>The segment and curve parameter at a distance along the whole spline.</summary>
    void Locate(float distance, out int segment, out float t)
    {
        Build();
        int count = GetSegmentCount();
        segment = 0;
        t = 0f;
        if (count == 0) return;
        distance = Mathf.Clamp(distance, 0f, length);
        while (segment < count - 1 && distance > segmentStart[segment + 1]) segment++;
        float d = distance - segmentStart[segment];
        float[] table = cumulative[segment];
        int k = 0;
        while (k < Samples - 1 && d > table[k + 1]) k++;
        float span = table[k + 1] - table[k];
        float frac = span > 0f ? Mathf.Clamp01((d - table[k]) / span) : 0f;
        t = (k + frac) / Samples;
    }

    protected override float DistanceAtPoint(int index)
    {
        Build();
        return segmentStart[Mathf.Clamp(index, 0, segmentStart.Length - 1)];
    }

    protected override Vector3 PositionAtDistance(float distance)
    {
        if (points == null || points.Count == 0) return Vector3.zero;
        if (points.Count == 1) return points[0] == null ? Vector3.zero : points[0].position;
        Locate(distance, out int segment, out float t);
        return Evaluate(segment, t);
    }

    protected override Vector3 TangentAtDistance(float distance)
    {
        if (points == null || points.Count < 2) return Vector3.forward;
        Locate(distance, out int segment, out float t);
        return Derivative(segment, t);
    }

    /// <summary>Points along the curve for drawing: pointsPerSegment for each segment, plus the last point.</summary>
    public Vector3[] GenerateDrawPoints(int pointsPerSegment)
    {
        int count = GetSegmentCount();
        if (count == 0 || pointsPerSegment < 1) return new Vector3[0];
        Vector3[] result = new Vector3[count * pointsPerSegment + 1];
        for (int s = 0; s < count; s++)
            for (int k = 0; k < pointsPerSegment; k++)
                result[s * pointsPerSegment + k] = Evaluate(s, k / (float)pointsPerSegment);
        result[result.Length - 1] = Evaluate(count - 1, 1f);
        return result;
    }
}
