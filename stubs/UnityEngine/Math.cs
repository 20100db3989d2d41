// Plain stand-in for the Unity engine, so the scene's scripts build and run here; it is not the engine.
// Vectors, rotations and colours, with the rotation work handed to System.Numerics.
using System;
using System.Globalization;
using Numerics = System.Numerics;

namespace UnityEngine
{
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

        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return ((Numerics.Vector3)(a - b)).Length();
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            if (distance <= maxDistanceDelta)
                return target;
            return current + (target - current) * (maxDistanceDelta / distance);
        }

        public static implicit operator Numerics.Vector3(Vector3 v) { return new Numerics.Vector3(v.x, v.y, v.z); }
        public static implicit operator Vector3(Numerics.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion
    {
        internal Numerics.Quaternion value;

        private Quaternion(Numerics.Quaternion value)
        {
            this.value = value;
        }

        public static Quaternion identity { get { return new Quaternion(Numerics.Quaternion.Identity); } }

        /// <summary>Degrees, turning about z, then x, then y.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            const float toRadians = MathF.PI / 180f;
            return new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(y * toRadians, x * toRadians, z * toRadians));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        /// <summary>The rotation that turns forward onto the given direction, keeping up as near Vector3.up as it can.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            Numerics.Vector3 f = Numerics.Vector3.Normalize(forward);
            Numerics.Vector3 right = Numerics.Vector3.Normalize(Numerics.Vector3.Cross(Vector3.up, f));
            Numerics.Vector3 up = Numerics.Vector3.Cross(f, right);
            var basis = new Numerics.Matrix4x4(
                right.X, right.Y, right.Z, 0f,
                up.X, up.Y, up.Z, 0f,
                f.X, f.Y, f.Z, 0f,
                0f, 0f, 0f, 1f);
            return new Quaternion(Numerics.Quaternion.CreateFromRotationMatrix(basis));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.value * b.value);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            return Numerics.Vector3.Transform(point, rotation.value);
        }
    }

    public struct Matrix4x4
    {
        private Numerics.Matrix4x4 value;

        /// <summary>Rotation, then translation.</summary>
        internal static Matrix4x4 TR(Vector3 position, Quaternion rotation)
        {
            Numerics.Matrix4x4 turn = Numerics.Matrix4x4.CreateFromQuaternion(rotation.value);
            return new Matrix4x4 { value = turn * Numerics.Matrix4x4.CreateTranslation(position) };
        }

        public Vector3 MultiplyPoint(Vector3 point)
        {
            return Numerics.Vector3.Transform(point, value);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }

        public static Color operator *(float d, Color c)
        {
            return new Color(c.r * d, c.g * d, c.b * d, c.a * d);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            // Unlike Unity's Mathf.Clamp, which never throws, System.Math.Clamp throws
            // ArgumentException when min is greater than max.
            return Math.Clamp(value, min, max);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        public static float InverseLerp(float a, float b, float value)
        {
            return a == b ? 0f : Math.Clamp((value - a) / (b - a), 0f, 1f);
        }
    }
}
