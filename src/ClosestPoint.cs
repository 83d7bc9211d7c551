using UnityEngine;

/// <summary>
/// Closest point on a geometric object to a given point; SquareDistance measures to it.
/// </summary>
public class ClosestPoint {

    /// Point of the ray nearest to point; the origin when point lies behind it.
    /// @param rayD Assume direction is unit-length.
    public static Vector3 PointRay(Vector3 point, Vector3 rayO, Vector3 rayD) {
        float t = Vector3.Dot(point - rayO, rayD);
        return t > 0 ? rayO + t * rayD : rayO;
    }

    /// Point of the segment nearest to point; s0 when the segment has no length.
    public static Vector3 PointSegment(Vector3 point, Vector3 s0, Vector3 s1) {
        Vector3 d = s1 - s0;
        float len2 = d.sqrMagnitude;
        if (len2 <= 0) return s0;
        return s0 + Mathf.Clamp01(Vector3.Dot(point - s0, d) / len2) * d;
    }
}
