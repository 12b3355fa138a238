// Stand-in for the Unity engine, not the engine: vectors, rotation and colour, printed as the engine
// prints them.
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// As a record struct, == here compares components exactly, while Unity's vector == also counts
    /// vectors within a small tolerance as equal.
    /// </summary>
    public record struct Vector2(float x, float y)
    {
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public record struct Vector3Int(int x, int y, int z)
    {
        public static Vector3Int operator -(Vector3Int a, Vector3Int b) => new Vector3Int(a.x - b.x, a.y - b.y, a.z - b.z);
        public static implicit operator Vector3(Vector3Int v) => new Vector3(v.x, v.y, v.z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public record struct Color(float r, float g, float b, float a = 1f);
}
