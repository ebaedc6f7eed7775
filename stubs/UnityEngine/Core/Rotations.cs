// Part of the Unity engine stand-in: the quaternion math Transform needs, on the raw x/y/z/w fields.
using System;

namespace UnityEngine.StandIn
{
    internal static class Rotations
    {
        private const double Deg = 180.0 / Math.PI;

        internal static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n <= 0f)
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        internal static Quaternion Normalize(Quaternion q)
        {
            double n = Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (n < 1e-12)
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            return new Quaternion((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
        }

        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            // t = 2 * cross(q.xyz, v); v' = v + w * t + cross(q.xyz, t)
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }

        private static Quaternion Axis(double angleDeg, float ax, float ay, float az)
        {
            double half = angleDeg / Deg / 2.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        // Unity's Euler order: Z first, then X, then Y.
        internal static Quaternion FromEuler(float x, float y, float z)
        {
            Quaternion qx = Axis(x, 1f, 0f, 0f);
            Quaternion qy = Axis(y, 0f, 1f, 0f);
            Quaternion qz = Axis(z, 0f, 0f, 1f);
            return Multiply(Multiply(qy, qx), qz);
        }

        internal static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            double fl = Math.Sqrt(from.x * from.x + from.y * from.y + from.z * from.z);
            double tl = Math.Sqrt(to.x * to.x + to.y * to.y + to.z * to.z);
            if (fl < 1e-9 || tl < 1e-9)
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            double fx = from.x / fl, fy = from.y / fl, fz = from.z / fl;
            double tx = to.x / tl, ty = to.y / tl, tz = to.z / tl;
            double dot = fx * tx + fy * ty + fz * tz;
            if (dot < -0.999999)
            {
                // Opposite: half a turn about any axis perpendicular to from.
                double ax = 0, ay = -fz, az = fy;
                if (ay * ay + az * az < 1e-9)
                {
                    ax = fz; ay = 0; az = -fx;
                }
                double al = Math.Sqrt(ax * ax + ay * ay + az * az);
                return new Quaternion((float)(ax / al), (float)(ay / al), (float)(az / al), 0f);
            }
            double cx = fy * tz - fz * ty;
            double cy = fz * tx - fx * tz;
            double cz = fx * ty - fy * tx;
            return Normalize(new Quaternion((float)cx, (float)cy, (float)cz, (float)(1 + dot)));
        }
    }
}
