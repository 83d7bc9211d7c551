using UnityEngine;


/// Given point P and a geometric object T, compute the distance
/// Q = Distance(P,T} = min{|P-X| : X in T}.  SQ(P,T) is the square
/// of Distance(P,T).
public class SquareDistance {

    /// Compute the square distance between a point and a ray.
    /// @param rayO Origin of the ray.
    /// @param rayD Assume direction is unit-length.
    public static float PointRay(Vector3 point, Vector3 rayO, Vector3 rayD) {
        // Squared distance avoids a square root. Compare it against squared thresholds.
        return Vector3.SqrMagnitude(point - ClosestPoint.PointRay(point, rayO, rayD));
    }

    /// Compute the square distance between a point and a rectangle.
    public static float PointRectangle(Vector2 point, Rect rect) {
        float sqrDist = 0;

        // Each axis adds the squared gap to the range [min, min + size], or 0 inside it. Rect
        // (0,0,2,2) with point (3,-1) gives 1 + 1 = 2.
        Vector2 diff = new Vector2(point.x - rect.xMin, 0);
        if (diff.x < 0)
            sqrDist = diff.x * diff.x;
        else {
            diff.x -= rect.width;
            if (diff.x > 0)
                sqrDist = diff.x * diff.x;
        }

        diff.y = point.y - rect.yMin;
        // A point below yMin cannot also be above the top, so this returns early.
        if (diff.y < 0) return sqrDist + diff.y * diff.y;
        diff.y -= rect.height;
        if (diff.y > 0) sqrDist += diff.y * diff.y;
        return sqrDist;
    }

    /// Compute the square distance between a point and a segment.
    /// @param s0 Start point of segment.
    /// @param s1 End point of segment.
    public static float PointSegment(Vector3 point, Vector3 s0, Vector3 s1) {
        return Vector3.SqrMagnitude(point - ClosestPoint.PointSegment(point, s0, s1));
    }
}
