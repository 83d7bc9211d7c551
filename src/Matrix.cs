using UnityEngine;

/// <summary>
/// Matrix helpers beside Quat.
/// </summary>
public static class Matrix
{
    /// <summary>
    /// Splits a transform matrix into its translation and rotation; any scale is dropped.
    /// </summary>
    public static void Decompose(Matrix4x4 mat, ref Vector3 position, ref Quaternion rotation)
    {
        position = new Vector3(mat.m03, mat.m13, mat.m23);
        rotation = Quaternion.LookRotation(new Vector3(mat.m02, mat.m12, mat.m22), new Vector3(mat.m01, mat.m11, mat.m21));
    }
}
