// Stand-in for the Unity engine's math types (UnityEngine): vectors, rotations, colours, random
// numbers and animation curves, with only the members that src/, the stand-ins and the example use.
// System.Numerics does the arithmetic; Unity's rotation algebra is the same.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 up => new Vector2(0, 1);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => default;
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        const float Deg = MathF.PI / 180;

        public float x, y, z, w;

        N.Quaternion Numeric => new N.Quaternion(x, y, z, w);
        static Quaternion From(N.Quaternion q) => new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W };

        public static Quaternion identity => new Quaternion { w = 1 };

        // Unity's order: about Z, then X, then Y; System.Numerics' yaw, pitch and roll are the same.
        public static Quaternion Euler(float x, float y, float z) =>
            From(N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg));

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public Vector3 eulerAngles
        {
            get
            {
                float ex = MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
                float ey = MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                float ez = MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                return new Vector3(Wrap(ex / Deg), Wrap(ey / Deg), Wrap(ez / Deg));
            }
        }

        static float Wrap(float degrees) => (degrees % 360 + 360) % 360;

        // With up = Vector3.up the rotation has no roll: a yaw toward the direction, then a pitch.
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            return Euler(-MathF.Asin(f.y) / Deg, MathF.Atan2(f.x, f.z) / Deg, 0);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
            From(N.Quaternion.Slerp(a.Numeric, b.Numeric, Math.Clamp(t, 0, 1)));

        public static Quaternion Inverse(Quaternion q) => From(N.Quaternion.Inverse(q.Numeric));

        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Numeric * b.Numeric);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            N.Vector3 r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q.Numeric);
            return new Vector3(r.X, r.Y, r.Z);
        }
    }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws an ArgumentException when min is greater than max, whereas Unity's
        /// Mathf.Clamp does not throw there.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)source.NextDouble() * (maxInclusive - minInclusive);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1, 1), Range(-1, 1), Range(-1, 1));
                while (v.magnitude > 1);
                return v;
            }
        }
    }

    /// <summary>A curve of two keys with a straight line between them, as AnimationCurve.Linear makes.</summary>
    public class AnimationCurve
    {
        readonly float timeStart, valueStart, timeEnd, valueEnd;

        AnimationCurve(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            this.timeStart = timeStart; this.valueStart = valueStart;
            this.timeEnd = timeEnd; this.valueEnd = valueEnd;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(timeStart, valueStart, timeEnd, valueEnd);

        /// <summary>
        /// When timeStart equals timeEnd, this divides by zero, and a time equal to timeStart gives
        /// NaN. Unity's AnimationCurve.Linear instead makes a one-key curve that evaluates to
        /// valueStart.
        /// </summary>
        public float Evaluate(float time) =>
            valueStart + (valueEnd - valueStart) * Math.Clamp((time - timeStart) / (timeEnd - timeStart), 0, 1);
    }
}
