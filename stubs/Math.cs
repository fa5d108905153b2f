// Stands in for the Unity engine: vectors, rotations, noise and random numbers.
using System;
using System.Linq;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    /// <summary>
    /// Any index other than 0 or 1 reads z here, whereas Unity's indexer throws for an index
    /// outside 0 to 2.
    /// </summary>
    internal float this[int i] => i == 0 ? x : i == 1 ? y : z;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    /// <summary>Turns by z, then x, then y, in degrees.</summary>
    public static Quaternion Euler(float x, float y, float z)
    {
        float Half(float degrees) => degrees * MathF.PI / 360;
        return new Quaternion(0, MathF.Sin(Half(y)), 0, MathF.Cos(Half(y)))
            * new Quaternion(MathF.Sin(Half(x)), 0, 0, MathF.Cos(Half(x)))
            * new Quaternion(0, 0, MathF.Sin(Half(z)), MathF.Cos(Half(z)));
    }

    public Vector3 eulerAngles
    {
        get
        {
            float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
            return new Vector3(
                Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
                Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
        }
    }

    /// <summary>Looks along forward with the world's up kept up.</summary>
    public static Quaternion LookRotation(Vector3 forward)
    {
        float length = forward.magnitude;
        if (length == 0)
        {
            return identity;
        }
        return Euler(-MathF.Asin(forward.y / length) * 180 / MathF.PI, MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI, 0);
    }

    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
    {
        float dot = from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w;
        if (dot < 0)
        {
            to = new Quaternion(-to.x, -to.y, -to.z, -to.w);
            dot = -dot;
        }
        float angle = 2 * MathF.Acos(Math.Min(dot, 1)) * 180 / MathF.PI;
        if (angle <= maxDegreesDelta)
        {
            return to;
        }
        float half = angle * MathF.PI / 360, t = maxDegreesDelta / angle;
        float a = MathF.Sin((1 - t) * half) / MathF.Sin(half), b = MathF.Sin(t * half) / MathF.Sin(half);
        return new Quaternion(a * from.x + b * to.x, a * from.y + b * to.y, a * from.z + b * to.z, a * from.w + b * to.w);
    }

    internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new Vector3(p.x, p.y, p.z);
    }
}

public static class Mathf
{
    private static readonly int[] order = MakeOrder();

    private static int[] MakeOrder()
    {
        var random = new System.Random(1);
        var order = Enumerable.Range(0, 256).OrderBy(i => random.Next()).ToArray();
        return order.Concat(order).ToArray();
    }

    /// <summary>2-D gradient noise: a gradient at each whole point, blended smoothly between them, about 0 to 1.</summary>
    public static float PerlinNoise(float x, float y)
    {
        int cellX = (int)MathF.Floor(x) & 255, cellY = (int)MathF.Floor(y) & 255;
        float fx = x - MathF.Floor(x), fy = y - MathF.Floor(y);
        float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
        float Lerp(float a, float b, float t) => a + (b - a) * t;
        float Corner(int i, int j)
        {
            int hash = order[order[cellX + i] + cellY + j] & 3;
            float dx = fx - i, dy = fy - j;
            return ((hash & 1) == 0 ? dx : -dx) + ((hash & 2) == 0 ? dy : -dy);
        }
        float u = Fade(fx), v = Fade(fy);
        float noise = Lerp(Lerp(Corner(0, 0), Corner(1, 0), u), Lerp(Corner(0, 1), Corner(1, 1), u), v);
        return (noise + 1) / 2;
    }
}

public static class Random
{
    private static readonly System.Random random = new System.Random();

    public static int Range(int min, int max) => random.Next(min, max);
}
