/*
 * Small helpers that copy a transform's pose, build vectors that keep some components and replace
 * or zero the rest, and make random horizontal offsets and yaw rotations.
 */
using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// Copies world position and rotation only; scale is left as it was.
    /// </summary>
    public static void Set(this Transform transform, Transform other)
    {
        transform.position = other.position;
        transform.rotation = other.rotation;
    }
}

public static class Vector3Extensions
{
    public static Vector3 Y(this Vector3 v)
    {
        return new Vector3(0, v.y, 0);
    }

    public static Vector3 Y(this Vector3 v, float x, float z)
    {
        return new Vector3(x, v.y, z);
    }

    public static Vector3 XY(this Vector3 v)
    {
        return new Vector3(v.x, v.y, 0);
    }

    public static Vector3 XY(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Vector3 XZ(this Vector3 v)
    {
        return new Vector3(v.x, 0, v.z);
    }

    /// <summary>
    /// x and z come from this vector and y from other: (1,2,3).XZ((9,8,7)) gives (1,8,3).
    /// </summary>
    public static Vector3 XZ(this Vector3 v, Vector3 other)
    {
        return new Vector3(v.x, other.y, v.z);
    }

    public static Vector3 YZ(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    /// <summary>
    /// x and z each move by an independent value in [-r, r], so the offset fills a square; y is
    /// kept.
    /// </summary>
    public static Vector3 RandomizeXZ(this Vector3 v, float r)
    {
        return new Vector3(v.x + Random.Range(-r, r), v.y, v.z + Random.Range(-r, r));
    }
}

public static class QuaternionExtensions
{
    public static Quaternion RandomYRotation()
    {
        return Quaternion.Euler(0, Random.Range(0f, 360f), 0);
    }
}
