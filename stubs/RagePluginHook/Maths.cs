// Stand-in for the RAGE Plugin Hook SDK: Vector3, Rotator and MathHelper, with real maths.
using System;

namespace Rage
{
    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public static readonly Vector3 Zero = new Vector3(0f, 0f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.X, -a.Y, -a.Z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.X * f, a.Y * f, a.Z * f);
        public static Vector3 operator *(float f, Vector3 a) => a * f;
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.X / f, a.Y / f, a.Z / f);
        public static bool operator ==(Vector3 a, Vector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 7) ^ (Z.GetHashCode() * 13);

        public float Length() => (float)Math.Sqrt(X * X + Y * Y + Z * Z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).Length();
        public float DistanceTo(Vector3 v) => Distance(this, v);

        /// <summary>A point at the given distance on a random bearing, in the horizontal plane.</summary>
        public Vector3 Around2D(float distance)
        {
            double angle = MathHelper.Random.NextDouble() * Math.PI * 2;
            return new Vector3(X + (float)(Math.Cos(angle) * distance), Y + (float)(Math.Sin(angle) * distance), Z);
        }
        public Vector3 Around2D(float min, float max) => Around2D(MathHelper.GetRandomSingle(min, max));
        /// <summary>
        /// In this stub, Around keeps Z and is the same as Around2D. The SDK's Around picks a point
        /// at that distance in any direction, not only in the horizontal plane.
        /// </summary>
        public Vector3 Around(float distance) => Around2D(distance);
        public Vector3 Around(float min, float max) => Around2D(min, max);

        public override string ToString() => $"{X:0.0} {Y:0.0} {Z:0.0}";
    }

    public struct Rotator
    {
        public float Pitch, Roll, Yaw;
        public Rotator(float pitch, float roll, float yaw) { Pitch = pitch; Roll = roll; Yaw = yaw; }
    }

    public static class MathHelper
    {
        internal static readonly Random Random = new Random();
        public static float GetRandomSingle(float min, float max) { lock (Random) return min + (float)Random.NextDouble() * (max - min); }
        /// <summary>max is exclusive, as with System.Random.</summary>
        public static int GetRandomInteger(int min, int max) { lock (Random) return Random.Next(min, max); }

        /// <summary>Unit vector in the horizontal plane for a heading in degrees (0 = north, counter-clockwise).</summary>
        internal static Vector3 DirectionOf(float heading)
        {
            double r = heading * Math.PI / 180.0;
            return new Vector3((float)-Math.Sin(r), (float)Math.Cos(r), 0f);
        }
    }
}
