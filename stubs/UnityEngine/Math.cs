// Stand-in for the Unity engine's math types (UnityEngine): vectors, integer bounds, Mathf, Random.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
    }

    public struct Vector3Int : IEquatable<Vector3Int>
    {
        public int x, y, z;

        public Vector3Int(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public bool Equals(Vector3Int other) => x == other.x && y == other.y && z == other.z;
        public override bool Equals(object other) => other is Vector3Int v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y, z);
    }

    public struct BoundsInt
    {
        public Vector3Int position, size;

        public BoundsInt(Vector3Int position, Vector3Int size)
        {
            this.position = position;
            this.size = size;
        }
    }

    public static class Mathf
    {
        public static float Log10(float f) => (float) Math.Log10(f);
        public static int FloorToInt(float f) => (int) Math.Floor(f);
        public static int CeilToInt(float f) => (int) Math.Ceiling(f);
        public static int Min(int a, int b) => Math.Min(a, b);
    }

    public static class Random
    {
        /// <summary>
        /// Seeded once by System.Random. Unity's Random can be reseeded with Random.InitState,
        /// which this stub lacks, so draws differ from run to run.
        /// </summary>
        private static readonly System.Random Source = new System.Random();

        /// <summary>The top is excluded.</summary>
        public static int Range(int min, int max) => Source.Next(min, max);

        /// <summary>Both ends are included.</summary>
        public static float Range(float min, float max) => (float) Math.Min(max, min + Source.NextDouble() * 1.0000001 * (max - min));
    }
}
