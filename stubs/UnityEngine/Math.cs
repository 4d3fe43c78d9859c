// A plain stand-in for the Unity engine: vector and rotation math, handed on to System.Numerics.
using System;
using System.Globalization;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public void Normalize() => this = normalized;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        // Equal when closer than 1e-5, as in the engine.
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();

        public static implicit operator Numerics.Vector3(Vector3 v) => new Numerics.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        const float Deg2Rad = MathF.PI / 180;
        Numerics.Quaternion value;

        Quaternion(Numerics.Quaternion value) => this.value = value;

        public static Quaternion identity => new Quaternion(Numerics.Quaternion.Identity);

        /// <summary>Rotates z degrees around z, then x around x, then y around y.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(y * Deg2Rad, x * Deg2Rad, z * Deg2Rad));

        /// <summary>The rotation whose forward is the given direction and whose up leans to the world's up.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = Numerics.Vector3.Normalize(forward);
            var right = Numerics.Vector3.Normalize(Numerics.Vector3.Cross(Numerics.Vector3.UnitY, f));
            var up = Numerics.Vector3.Cross(f, right);
            return new Quaternion(Numerics.Quaternion.CreateFromRotationMatrix(new Numerics.Matrix4x4(
                right.X, right.Y, right.Z, 0, up.X, up.Y, up.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
            new Quaternion(Numerics.Quaternion.Slerp(a.value, b.value, Mathf.Clamp(t, 0, 1)));

        public static Quaternion Inverse(Quaternion rotation) => new Quaternion(Numerics.Quaternion.Inverse(rotation.value));

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.value * b.value);
        public static Vector3 operator *(Quaternion rotation, Vector3 point) => Numerics.Vector3.Transform(point, rotation.value);
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        /// <summary>
        /// Math.Clamp throws when min is above max; Unity's Mathf.Clamp returns a value without
        /// throwing.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp(t, 0, 1);
            t = -2 * t * t * t + 3 * t * t;
            return to * t + from * (1 - t);
        }
    }
}
