/*
 * Extension methods that turn Vector3 and Quaternion into float arrays in x, y, z(, w) order, and
 * turn such arrays back.
 */
using UnityEngine;

public static class DataHelper
{
    public static float[] ToArray(this Vector3 vector)
    {
        return new float[3] { vector.x, vector.y, vector.z };
    }

    public static float[] ToArray(this Quaternion vector)
    {
        return new float[4] { vector.x, vector.y, vector.z, vector.w };
    }

    public static Vector3 ToVector3(this object vector)
    {
        // The as cast yields null for anything that is not a float[], and the indexing then
        // throws; a shorter array throws as well.
        float[] val = vector as float[];
        return new Vector3(val[0], val[1], val[2]);
    }

    public static Quaternion ToQuaternion(this object vector)
    {
        float[] val = vector as float[];
        return new Quaternion(val[0], val[1], val[2], val[3]);
    }
}
