// Stand-in for the Unity engine (not Unity itself): vectors, rotations and the maths the scripts
// call, with Unity's conventions. The quaternion work is handed on to System.Numerics.
using System;
using System.Globalization;
using Numerics = System.Numerics;

namespace UnityEngine {
    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }

        public static implicit operator Vector3(Vector2 v) {
            return new Vector3(v.x, v.y, 0);
        }

        /// <summary>
        /// Prints three components, with z as 0, where Unity's Vector2 prints only x and y.
        /// </summary>
        public override string ToString() {
            return ((Vector3)this).ToString();
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static float Distance(Vector3 a, Vector3 b) {
            return (a - b).magnitude;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        /// <summary>
        /// Trailing zeros are dropped, so 1.50 shows as 1.5, where Unity prints a fixed number of
        /// decimals.
        /// </summary>
        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    public struct Quaternion {
        private const float Deg = (float)(180 / Math.PI);
        private Numerics.Quaternion q;

        private Quaternion(Numerics.Quaternion q) {
            this.q = q;
        }

        public static Quaternion identity { get { return new Quaternion(Numerics.Quaternion.Identity); } }

        // Z, then X, then Y, as yaw, pitch and roll are applied by System.Numerics.
        public static Quaternion Euler(Vector3 euler) {
            return new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(euler.y / Deg, euler.x / Deg, euler.z / Deg));
        }

        // Each angle in 0..360.
        public Vector3 eulerAngles {
            get {
                float pitch = (float)Math.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1));
                float yaw = (float)Math.Atan2(2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y));
                float roll = (float)Math.Atan2(2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z));
                return new Vector3(Wrap(pitch * Deg), Wrap(yaw * Deg), Wrap(roll * Deg));
            }
        }

        // Looks along forward with the world's up kept up.
        public static Quaternion LookRotation(Vector3 forward) {
            float flat = (float)Math.Sqrt(forward.x * forward.x + forward.z * forward.z);
            return Euler(new Vector3((float)Math.Atan2(-forward.y, flat) * Deg, (float)Math.Atan2(forward.x, forward.z) * Deg, 0));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
            return new Quaternion(Numerics.Quaternion.Lerp(a.q, b.q, Mathf.Clamp01(t)));
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point) {
            Numerics.Vector3 v = Numerics.Vector3.Transform(new Numerics.Vector3(point.x, point.y, point.z), rotation.q);
            return new Vector3(v.X, v.Y, v.Z);
        }

        private static float Wrap(float angle) {
            return (angle % 360 + 360) % 360;
        }

        /// <summary>
        /// Prints the Euler angles in degrees, where Unity's Quaternion prints its four x, y, z and
        /// w components.
        /// </summary>
        public override string ToString() {
            return eulerAngles.ToString();
        }
    }

    public static class Mathf {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Max(float a, float b) { return Math.Max(a, b); }

        // 1 for zero and above, as in Unity.
        public static float Sign(float f) { return f >= 0 ? 1 : -1; }

        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0, 1); }
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();

        // The upper bound is excluded.
        public static int Range(int minInclusive, int maxExclusive) {
            return random.Next(minInclusive, maxExclusive);
        }
    }
}
