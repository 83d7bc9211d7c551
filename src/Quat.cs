/*
 * Converts rotation matrices to quaternions and reads the rotated X, Y and Z axes back out of a
 * quaternion. The axis formulas write w squared as 1 minus the other squares, so they give true
 * axes only for unit-length quaternions.
 */
using UnityEngine;

public class Quat {
	public static Quaternion Create(Matrix4x4 mat)
	{
		Quaternion quat = new Quaternion();
        float s;
        // The trace path works when the trace is positive. For the identity matrix, tr = 3, s =
        // 0.5 / 2 = 0.25, x, y and z are 0, and w = 0.25 / 0.25 = 1.
        float tr = mat.m00 + mat.m11 + mat.m22;
        if (tr > 0)
        {
            s = 0.5f / Mathf.Sqrt(1 + tr);
            quat.x = (mat.m21 - mat.m12) * s;
            quat.y = (mat.m02 - mat.m20) * s;
            quat.z = (mat.m10 - mat.m01) * s;
            quat.w = 0.25f / s;
            return quat;
        }

        // Without a positive trace, the branch taken is the one for the largest diagonal element.
        // This keeps the square root's argument large, so s is never divided from a tiny value.
        if (mat.m00 > mat.m11 && mat.m00 > mat.m22)
        {
            s = 0.5f / Mathf.Sqrt(1.0f + mat.m00 - mat.m11 - mat.m22);
            quat.w = (mat.m21 - mat.m12) * s;
            quat.x = 0.25f / s;
            quat.y = (mat.m01 + mat.m10) * s;
            quat.z = (mat.m02 + mat.m20) * s;
            return quat;
        }
        if (mat.m11 > mat.m22)
        {
            s = 0.5f / Mathf.Sqrt(1 + mat.m11 - mat.m00 - mat.m22);
            quat.x = (mat.m01 + mat.m10) * s;
            quat.y = 0.25f / s;
            quat.z = (mat.m12 + mat.m21) * s;
            quat.w = (mat.m02 - mat.m20) * s;
            return quat;
        }
        s = 0.5f / Mathf.Sqrt(1 + mat.m22 - mat.m00 - mat.m11);
        quat.x = (mat.m02 + mat.m20) * s;
        quat.y = (mat.m12 + mat.m21) * s;
        quat.z = 0.25f / s;
        quat.w = (mat.m10 - mat.m01) * s;

        return quat;
	}

    /// <summary>
    /// An index of 0 gives X and 1 gives Y; any other value, including negatives, gives Z.
    /// </summary>
    public static Vector3 GetAxis(Quaternion quat, int axisIndex)
    {
        switch (axisIndex)
        {
            case 0: return GetAxisX(quat);
            case 1: return GetAxisY(quat);
            default: return GetAxisZ(quat);
        }
    }

    /// <summary>
    /// Fills all three axes from one set of shared products. Each result is the same as the
    /// matching GetAxisX, GetAxisY or GetAxisZ call.
    /// </summary>
    public static void GetAxis(Quaternion quat, ref Vector3 axisX, ref Vector3 axisY, ref Vector3 axisZ)
    {
        float x2 = quat.x + quat.x;
        float y2 = quat.y + quat.y;
        float z2 = quat.z + quat.z;

        float wx = x2 * quat.w;
        float wy = y2 * quat.w;
        float wz = z2 * quat.w;
        float xx = x2 * quat.x;
        float xy = x2 * quat.y;
        float xz = x2 * quat.z;
        float yy = y2 * quat.y;
        float yz = y2 * quat.z;
        float zz = z2 * quat.z;

        axisX.x = 1.0f - (yy + zz);
        axisX.y = xy + wz;
        axisX.z = xz - wy;

        axisY.x = xy - wz;
        axisY.y = 1.0f - (xx + zz);
        axisY.z = yz + wx;

        axisZ.x = xz + wy;
        axisZ.y = yz - wx;
        axisZ.z = 1.0f - (xx + yy);
    }

    public static Vector3 GetAxisX(Quaternion quat)
    {
        float x2 = quat.x + quat.x;
        float y2 = quat.y + quat.y;
        float z2 = quat.z + quat.z;

        // For the identity quaternion (0,0,0,1), this gives (1,0,0).
        float x = 1.0f - (quat.y * y2 + quat.z * z2);
        float y = quat.y * x2 + quat.w * z2;
        float z = quat.z * x2 - quat.w * y2;

        return new Vector3(x, y, z);
    }

    public static Vector3 GetAxisY(Quaternion quat)
    {
        float x2 = quat.x + quat.x;
        float y2 = quat.y + quat.y;
        float z2 = quat.z + quat.z;

        float x = quat.y * x2 - quat.w * z2;
        float y = 1.0f - (quat.x * x2 + quat.z * z2);
        float z = quat.z * y2 + quat.w * x2;

        return new Vector3(x, y, z);
    }

    public static Vector3 GetAxisZ(Quaternion quat)
    {
        float x2 = quat.x + quat.x;
        float y2 = quat.y + quat.y;

        float x = quat.z * x2 + quat.w * y2;
        float y = quat.z * y2 - quat.w * x2;
        float z = 1.0f - (quat.x * x2 + quat.y * y2);

        return new Vector3(x, y, z);
    }
}
