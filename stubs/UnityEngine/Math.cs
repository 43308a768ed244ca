// Stand-in for Unity's vector, quaternion, color, geometry and Mathf value types: plain math, no engine behind it.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;

        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }

        public static float Cos(float f)
        {
            return (float)Math.Cos(f);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        // 1 for zero and positive values, -1 for negative ones.
        public static float Sign(float f)
        {
            return f >= 0f ? 1f : -1f;
        }

        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        // Halves go to the even neighbour, as System.Math.Round does.
        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        public static float Clamp01(float value)
        {
            if (value < 0f)
            {
                return 0f;
            }
            if (value > 1f)
            {
                return 1f;
            }
            return value;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta)
            {
                return target;
            }
            return current + Sign(target - current) * maxDelta;
        }

        // Wraps t into [0, length].
        public static float Repeat(float t, float length)
        {
            return Clamp(t - Floor(t / length) * length, 0f, length);
        }

        // Goes from 0 up to length and back down, forever.
        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Math.Abs(t - length);
        }
    }

    /// <summary>
    /// Unlike Unity's Vector2, this stub does not override ToString, so printing a value gives the
    /// type name rather than its coordinates.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }

        public float sqrMagnitude { get { return x * x + y * y; } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public Vector2 normalized
        {
            get
            {
                float mag = magnitude;
                if (mag > 1e-5f)
                {
                    return new Vector2(x / mag, y / mag);
                }
                return zero;
            }
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (a - b).magnitude;
        }

        public static Vector2 ClampMagnitude(Vector2 vector, float maxLength)
        {
            if (vector.sqrMagnitude > maxLength * maxLength)
            {
                return vector.normalized * maxLength;
            }
            return vector;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator -(Vector2 a)
        {
            return new Vector2(-a.x, -a.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static Vector2 operator /(Vector2 a, float d)
        {
            return new Vector2(a.x / d, a.y / d);
        }

        // Equal when closer than 1e-5 (compared on the squared distance).
        public static bool operator ==(Vector2 a, Vector2 b)
        {
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            return dx * dx + dy * dy < 1e-5f * 1e-5f;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0f;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public Vector3 normalized
        {
            get
            {
                float mag = magnitude;
                if (mag > 1e-5f)
                {
                    return new Vector3(x / mag, y / mag, z / mag);
                }
                return zero;
            }
        }

        // Multiplies this vector by another one component by component.
        public void Scale(Vector3 scale)
        {
            x *= scale.x;
            y *= scale.y;
            z *= scale.z;
        }

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(
                a.y * b.z - a.z * b.y,
                a.z * b.x - a.x * b.z,
                a.x * b.y - a.y * b.x);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        // Unsigned angle in degrees between two directions; 0 when either is (nearly) zero.
        public static float Angle(Vector3 from, Vector3 to)
        {
            double denominator = Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
            if (denominator < 1e-15)
            {
                return 0f;
            }
            double cos = Dot(from, to) / denominator;
            if (cos > 1.0)
            {
                cos = 1.0;
            }
            else if (cos < -1.0)
            {
                cos = -1.0;
            }
            return (float)(Math.Acos(cos) * (180.0 / Math.PI));
        }

        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
        {
            if (vector.sqrMagnitude > maxLength * maxLength)
            {
                return vector.normalized * maxLength;
            }
            return vector;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float sqrDistance = toTarget.sqrMagnitude;
            if (sqrDistance == 0f || (maxDistanceDelta >= 0f && sqrDistance <= maxDistanceDelta * maxDistanceDelta))
            {
                return target;
            }
            float distance = (float)Math.Sqrt(sqrDistance);
            return current + toTarget / distance * maxDistanceDelta;
        }

        // Treats a and b as directions: turns the direction along the arc between them
        // and blends the length linearly. t is clamped to [0, 1].
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            double lengthA = a.magnitude;
            double lengthB = b.magnitude;
            if (lengthA < 1e-6 || lengthB < 1e-6)
            {
                return Lerp(a, b, t);
            }
            double ax = a.x / lengthA, ay = a.y / lengthA, az = a.z / lengthA;
            double bx = b.x / lengthB, by = b.y / lengthB, bz = b.z / lengthB;
            double cos = ax * bx + ay * by + az * bz;
            if (cos > 1.0)
            {
                cos = 1.0;
            }
            else if (cos < -1.0)
            {
                cos = -1.0;
            }
            double angle = Math.Acos(cos);
            double length = lengthA + (lengthB - lengthA) * t;
            double rx, ry, rz;
            if (angle < 1e-6)
            {
                rx = ax + (bx - ax) * t;
                ry = ay + (by - ay) * t;
                rz = az + (bz - az) * t;
                double n = Math.Sqrt(rx * rx + ry * ry + rz * rz);
                rx /= n;
                ry /= n;
                rz /= n;
            }
            else
            {
                // Unit vector perpendicular to a, in the plane of a and b, pointing towards b.
                double px, py, pz;
                if (Math.PI - angle < 1e-6)
                {
                    // Opposite directions: any perpendicular will do.
                    Vector3 helper = Math.Abs(ax) < 0.9 ? right : up;
                    px = ay * helper.z - az * helper.y;
                    py = az * helper.x - ax * helper.z;
                    pz = ax * helper.y - ay * helper.x;
                }
                else
                {
                    px = bx - ax * cos;
                    py = by - ay * cos;
                    pz = bz - az * cos;
                }
                double pn = Math.Sqrt(px * px + py * py + pz * pz);
                px /= pn;
                py /= pn;
                pz /= pn;
                double turn = angle * t;
                double c = Math.Cos(turn);
                double s = Math.Sin(turn);
                rx = ax * c + px * s;
                ry = ay * c + py * s;
                rz = az * c + pz * s;
            }
            return new Vector3((float)(rx * length), (float)(ry * length), (float)(rz * length));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        // Equal when closer than 1e-5 (compared on the squared distance).
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            float dz = a.z - b.z;
            return dx * dx + dy * dy + dz * dz < 1e-5f * 1e-5f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        // Exact, component by component (unlike ==).
        public override bool Equals(object other)
        {
            if (!(other is Vector3))
            {
                return false;
            }
            Vector3 v = (Vector3)other;
            return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        }

        public override int GetHashCode()
        {
            // HashCode.Combine is seeded per process, so these hash codes change from run to run,
            // unlike Unity's Vector3, which mixes the components' float hashes with fixed XOR and
            // shifts.
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Vector4 Scale(Vector4 a, Vector4 b)
        {
            return new Vector4(a.x * b.x, a.y * b.y, a.z * b.z, a.w * b.w);
        }

        public static Vector4 MoveTowards(Vector4 current, Vector4 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x;
            float dy = target.y - current.y;
            float dz = target.z - current.z;
            float dw = target.w - current.w;
            float sqrDistance = dx * dx + dy * dy + dz * dz + dw * dw;
            if (sqrDistance == 0f || (maxDistanceDelta >= 0f && sqrDistance <= maxDistanceDelta * maxDistanceDelta))
            {
                return target;
            }
            float step = maxDistanceDelta / (float)Math.Sqrt(sqrDistance);
            return new Vector4(current.x + dx * step, current.y + dy * step, current.z + dz * step, current.w + dw * step);
        }

        public static implicit operator Vector4(Color c)
        {
            return new Vector4(c.r, c.g, c.b, c.a);
        }

        public static implicit operator Color(Vector4 v)
        {
            return new Color(v.x, v.y, v.z, v.w);
        }
    }

    // Rotation as a unit quaternion (x, y, z imaginary parts, w real part). Angles are in degrees.
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public void Set(float newX, float newY, float newZ, float newW)
        {
            x = newX;
            y = newY;
            z = newZ;
            w = newW;
        }

        // Same rotation as Euler(x, y, z) (each in [0, 360)).
        public Vector3 eulerAngles
        {
            get
            {
                double n = (double)x * x + (double)y * y + (double)z * z + (double)w * w;
                if (n < 1e-20)
                {
                    return Vector3.zero;
                }
                double s = 2.0 / n;
                double qx = x, qy = y, qz = z, qw = w;
                // Entries of the rotation matrix R = Ry * Rx * Rz that the angles are read from.
                double m00 = 1.0 - s * (qy * qy + qz * qz);
                double m02 = s * (qx * qz + qw * qy);
                double m10 = s * (qx * qy + qw * qz);
                double m11 = 1.0 - s * (qx * qx + qz * qz);
                double m12 = s * (qy * qz - qw * qx);
                double m20 = s * (qx * qz - qw * qy);
                double m22 = 1.0 - s * (qx * qx + qy * qy);
                double sinX = -m12;
                double ex, ey, ez;
                if (sinX >= 0.999999)
                {
                    ex = Math.PI / 2.0;
                    ey = Math.Atan2(-m20, m00);
                    ez = 0.0;
                }
                else if (sinX <= -0.999999)
                {
                    ex = -Math.PI / 2.0;
                    ey = Math.Atan2(-m20, m00);
                    ez = 0.0;
                }
                else
                {
                    ex = Math.Asin(sinX);
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                const double toDegrees = 180.0 / Math.PI;
                return new Vector3(
                    WrapDegrees(ex * toDegrees),
                    WrapDegrees(ey * toDegrees),
                    WrapDegrees(ez * toDegrees));
            }
        }

        private static float WrapDegrees(double angle)
        {
            angle %= 360.0;
            if (angle < 0.0)
            {
                angle += 360.0;
            }
            float result = (float)angle;
            if (result >= 360f || result == 0f)
            {
                // Also turns -0 into 0.
                result = 0f;
            }
            return result;
        }

        // Rotates z degrees around the z axis, then x degrees around the x axis, then y degrees around the y axis.
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * (Math.PI / 360.0);
            double hy = y * (Math.PI / 360.0);
            double hz = z * (Math.PI / 360.0);
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            // qy * qx * qz
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        // Rotation whose forward (z) axis points along forward and whose up (y) axis leans towards upwards.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            double fx = forward.x, fy = forward.y, fz = forward.z;
            double fn = Math.Sqrt(fx * fx + fy * fy + fz * fz);
            if (fn < 1e-6)
            {
                return identity;
            }
            fx /= fn;
            fy /= fn;
            fz /= fn;
            // right = upwards x forward
            double rx = upwards.y * fz - upwards.z * fy;
            double ry = upwards.z * fx - upwards.x * fz;
            double rz = upwards.x * fy - upwards.y * fx;
            double rn = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            if (rn < 1e-6)
            {
                // Upwards is parallel to forward: take the shortest turn from the z axis to forward.
                return FromToRotation(Vector3.forward, new Vector3((float)fx, (float)fy, (float)fz));
            }
            rx /= rn;
            ry /= rn;
            rz /= rn;
            // up = forward x right
            double ux = fy * rz - fz * ry;
            double uy = fz * rx - fx * rz;
            double uz = fx * ry - fy * rx;
            return FromBasis(rx, ry, rz, ux, uy, uz, fx, fy, fz);
        }

        // Quaternion of the rotation matrix whose columns are the given right, up and forward axes.
        private static Quaternion FromBasis(double m00, double m10, double m20, double m01, double m11, double m21, double m02, double m12, double m22)
        {
            double qx, qy, qz, qw;
            double trace = m00 + m11 + m22;
            if (trace > 0.0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s;
                qx = 0.25 * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25 * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25 * s;
            }
            double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
        }

        // Rotation of angle degrees around axis (which need not be unit length).
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double n = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (n < 1e-9)
            {
                return identity;
            }
            double half = angle * (Math.PI / 360.0);
            double s = Math.Sin(half) / n;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        // Shortest-arc rotation that turns the direction fromDirection onto toDirection.
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            double fn = fromDirection.magnitude;
            double tn = toDirection.magnitude;
            if (fn < 1e-9 || tn < 1e-9)
            {
                return identity;
            }
            double fx = fromDirection.x / fn, fy = fromDirection.y / fn, fz = fromDirection.z / fn;
            double tx = toDirection.x / tn, ty = toDirection.y / tn, tz = toDirection.z / tn;
            double cos = fx * tx + fy * ty + fz * tz;
            if (cos < -0.999999)
            {
                // Opposite directions: half a turn around any axis perpendicular to from.
                double ax = 0.0, ay = -fz, az = fy;               // right x from
                if (ay * ay + az * az < 1e-6)
                {
                    ax = fz; ay = 0.0; az = -fx;                  // up x from
                }
                return Normalized(ax, ay, az, 0.0);
            }
            // axis = from x to, w = 1 + cos, normalised: a rotation of acos(cos) around that axis.
            return Normalized(fy * tz - fz * ty, fz * tx - fx * tz, fx * ty - fy * tx, 1.0 + cos);
        }

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float n = Dot(rotation, rotation);
            if (n < 1e-20f)
            {
                return rotation;
            }
            return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
        }

        private static Quaternion Normalized(double x, double y, double z, double w)
        {
            double n = Math.Sqrt(x * x + y * y + z * z + w * w);
            if (n < 1e-20)
            {
                return identity;
            }
            return new Quaternion((float)(x / n), (float)(y / n), (float)(z / n), (float)(w / n));
        }

        // Blends the components along the shorter way round and normalises; t is clamped to [0, 1].
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            double sign = Dot(a, b) < 0f ? -1.0 : 1.0;
            double u = 1.0 - t;
            return Normalized(
                a.x * u + sign * b.x * t,
                a.y * u + sign * b.y * t,
                a.z * u + sign * b.z * t,
                a.w * u + sign * b.w * t);
        }

        // Constant angular speed along the shorter arc; t is clamped to [0, 1].
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            double ax = a.x, ay = a.y, az = a.z, aw = a.w;
            double bx = b.x, by = b.y, bz = b.z, bw = b.w;
            double na = Math.Sqrt(ax * ax + ay * ay + az * az + aw * aw);
            double nb = Math.Sqrt(bx * bx + by * by + bz * bz + bw * bw);
            if (na < 1e-20 || nb < 1e-20)
            {
                return Lerp(a, b, t);
            }
            ax /= na; ay /= na; az /= na; aw /= na;
            bx /= nb; by /= nb; bz /= nb; bw /= nb;
            double cos = ax * bx + ay * by + az * bz + aw * bw;
            if (cos < 0.0)
            {
                cos = -cos;
                bx = -bx; by = -by; bz = -bz; bw = -bw;
            }
            double wa, wb;
            if (cos > 0.9999)
            {
                wa = 1.0 - t;
                wb = t;
            }
            else
            {
                double angle = Math.Acos(cos);
                double sin = Math.Sin(angle);
                wa = Math.Sin((1.0 - t) * angle) / sin;
                wb = Math.Sin(t * angle) / sin;
            }
            return Normalized(ax * wa + bx * wb, ay * wa + by * wb, az * wa + bz * wb, aw * wa + bw * wb);
        }

        // lhs * rhs applies rhs first, then lhs.
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        // Rotates the point by the rotation.
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            // t = 2 * (q.xyz x v); v' = v + w * t + q.xyz x t
            float tx = 2f * (rotation.y * point.z - rotation.z * point.y);
            float ty = 2f * (rotation.z * point.x - rotation.x * point.z);
            float tz = 2f * (rotation.x * point.y - rotation.y * point.x);
            return new Vector3(
                point.x + rotation.w * tx + (rotation.y * tz - rotation.z * ty),
                point.y + rotation.w * ty + (rotation.z * tx - rotation.x * tz),
                point.z + rotation.w * tz + (rotation.x * ty - rotation.y * tx));
        }

        /// <summary>
        /// This stub defines no == operator for Quaternion. Unity's Quaternion has one, and it
        /// treats two rotations as equal when their dot product is within a small epsilon of 1.
        /// Only this exact, field-by-field comparison is available here.
        /// </summary>
        public override bool Equals(object other)
        {
            if (!(other is Quaternion))
            {
                return false;
            }
            Quaternion q = (Quaternion)other;
            return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
        }

        public override int GetHashCode()
        {
            // As with Vector3, the hash comes from a per-process seeded HashCode.Combine rather
            // than Unity's fixed XOR-and-shift mix, so values are not stable across runs.
            return HashCode.Combine(x, y, z, w);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        // Unity's yellow is slightly off pure (1, 1, 0).
        public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

        public float grayscale { get { return 0.299f * r + 0.587f * g + 0.114f * b; } }

        // Blends every channel, alpha included; t is clamped to [0, 1].
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(
                a.r + (b.r - a.r) * t,
                a.g + (b.g - a.g) * t,
                a.b + (b.b - a.b) * t,
                a.a + (b.a - a.a) * t);
        }

        // Equal when closer than 1e-5 as a 4D vector (compared on the squared distance).
        public static bool operator ==(Color lhs, Color rhs)
        {
            float dr = lhs.r - rhs.r;
            float dg = lhs.g - rhs.g;
            float db = lhs.b - rhs.b;
            float da = lhs.a - rhs.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-5f * 1e-5f;
        }

        public static bool operator !=(Color lhs, Color rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            if (!(other is Color))
            {
                return false;
            }
            Color c = (Color)other;
            return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
        }

        public override int GetHashCode()
        {
            // The hash comes from a per-process seeded HashCode.Combine, unlike Unity's Color,
            // whose hash is fixed. Equal colours still hash alike within one run, but the values
            // change between runs.
            return HashCode.Combine(r, g, b, a);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    // Colour with one byte (0-255) per channel.
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        // Channels are clamped to [0, 1] and scaled to 0-255, rounded.
        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        private static byte ToByte(float channel)
        {
            return (byte)Mathf.Round(Mathf.Clamp01(channel) * 255f);
        }
    }

    // Axis-aligned rectangle from (x, y) with a width and height.
    public struct Rect
    {
        private float xMinValue;
        private float yMinValue;
        private float widthValue;
        private float heightValue;

        public Rect(float x, float y, float width, float height)
        {
            xMinValue = x;
            yMinValue = y;
            widthValue = width;
            heightValue = height;
        }

        public float x
        {
            get { return xMinValue; }
            set { xMinValue = value; }
        }

        public float y
        {
            get { return yMinValue; }
            set { yMinValue = value; }
        }

        public float width
        {
            get { return widthValue; }
            set { widthValue = value; }
        }

        public float height
        {
            get { return heightValue; }
            set { heightValue = value; }
        }
    }

    // Axis-aligned box given by its center and size.
    public struct Bounds
    {
        private Vector3 centerValue;
        private Vector3 extentsValue;

        public Bounds(Vector3 center, Vector3 size)
        {
            centerValue = center;
            extentsValue = size * 0.5f;
        }

        public Vector3 center { get { return centerValue; } }

        public Vector3 size { get { return extentsValue * 2f; } }

        // Half the size.
        public Vector3 extents { get { return extentsValue; } }

        public Vector3 min { get { return centerValue - extentsValue; } }

        public Vector3 max { get { return centerValue + extentsValue; } }
    }

    // A half-line from origin along a unit-length direction.
    public struct Ray
    {
        private Vector3 originValue;
        private Vector3 directionValue;

        public Ray(Vector3 origin, Vector3 direction)
        {
            originValue = origin;
            directionValue = direction.normalized;
        }

        public Vector3 origin { get { return originValue; } }

        public Vector3 direction { get { return directionValue; } }
    }

    // The plane of points p with Dot(normal, p) + distance == 0.
    public struct Plane
    {
        private Vector3 normalValue;
        private float distanceValue;

        public Plane(Vector3 inNormal, float d)
        {
            normalValue = inNormal.normalized;
            distanceValue = d;
        }

        public Vector3 normal { get { return normalValue; } }

        public float distance { get { return distanceValue; } }
    }

    // 4x4 matrix, mRC is row R, column C; points are column vectors (M * p).
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f;
                m.m11 = 1f;
                m.m22 = 1f;
                m.m33 = 1f;
                return m;
            }
        }

        // Translation * Rotation * Scale: scales first, then rotates, then moves.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float x = q.x, y = q.y, z = q.z, w = q.w;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = (1f - 2f * (y * y + z * z)) * s.x;
            m.m01 = 2f * (x * y - w * z) * s.y;
            m.m02 = 2f * (x * z + w * y) * s.z;
            m.m03 = pos.x;
            m.m10 = 2f * (x * y + w * z) * s.x;
            m.m11 = (1f - 2f * (x * x + z * z)) * s.y;
            m.m12 = 2f * (y * z - w * x) * s.z;
            m.m13 = pos.y;
            m.m20 = 2f * (x * z - w * y) * s.x;
            m.m21 = 2f * (y * z + w * x) * s.y;
            m.m22 = (1f - 2f * (x * x + y * y)) * s.z;
            m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }
    }
}
