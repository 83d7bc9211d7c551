/*
 * Finds the first valid hit along a ray or a swept sphere on the vp_Layer.Mask.BulletBlockers
 * layers. A caller-supplied IsValidHit judges each candidate and also reports hits on the
 * instigator itself. SphereCast confirms each accepted sphere hit by casting a RayCast toward it,
 * and only SphereCast calls HitDetection.Reset.
 */
using UnityEngine;

public static class HitUtils
{
    static readonly int DEFAULT_LAYERS = vp_Layer.Mask.BulletBlockers;

    public static bool RayCast(Ray ray, float dist, Agent instigator, IsValidHit judge, out HitData result)
    {
        result = new HitData();
        // float.MaxValue marks "no hit" and stays there when no usable candidate is found.
        result.distance = float.MaxValue;

        HitList Hits = HitDetection.RayCast(ray.origin, ray.direction, dist, true, DEFAULT_LAYERS);

        for (int I = 0; I < Hits.Count; I++)
        {
            HitInfo Hit = Hits[I];

            // Triggers are skipped and the hits arrive in distance order, so the first non-self
            // hit decides the result. If the judge rejects it, the method returns false instead of
            // looking further.
            if (Hit.collider == null || Hit.collider.isTrigger == false)
            {
                bool agentHitHimself;
                bool gotIt = judge(Hit, instigator, ray.direction, out agentHitHimself);

                if (agentHitHimself == false)
                {
                    result.point = Hit.point;
                    result.distance = Hit.distance;
                    result.gameObject = Hit.transform.gameObject;
                    result.hitZone = Hit.hitZone;

                    return gotIt;
                }
            }
        }

        return false;
    }

    public static bool SphereCast(Ray ray, float dist, float radius, Agent instigator, IsValidHit judge, out HitData result, float distOffset = 0)
    {
        result = new HitData();
        result.distance = float.MaxValue;

        var __StartPoint = ray.origin;

        // Ray keeps its direction normalized, so the offset is in world units. Example: distOffset
        // 0.5 and dist 10 cast from 0.5 ahead over 9.5, and a hit at distance 3 is reported as
        // 3.5.
        if (distOffset > 0)
        {
            ray.origin += distOffset * ray.direction;
            dist -= distOffset;
        }

        var Hits = HitDetection.SphereCast(ray.origin, ray.direction, radius, dist, true, DEFAULT_LAYERS);

        // The confirming ray starts from the caller's original origin, not the offset one.
        ray.origin = __StartPoint;
        for (int I = 0; I < Hits.Count; I++)
        {
            var Hit = Hits[I];

            bool agentHitHimself;
            if (judge(Hit, instigator, ray.direction, out agentHitHimself) == true)
            {
                var dir = Hit.point - __StartPoint;
                ray.direction = dir;

                HitData RayHit;
                // The extra unit lets the ray reach the surface at the hit point. The sphere hit
                // counts only if the ray's first non-self blocker is the same object.
                if (RayCast(ray, dir.magnitude + 1f, instigator, judge, out RayHit) == true)
                {
                    var go = Hit.transform.gameObject;

                    if (go == RayHit.gameObject)
                    {
                        result.point = Hit.point;
                        result.distance = Hit.distance + distOffset;
                        result.gameObject = go;
                        result.hitZone = Hit.hitZone;

                        // Reset runs only after the search, because it clears the pooled hits the
                        // loop still reads, including those from the nested RayCast.
                        HitDetection.Reset();
                        return true;
                    }
                }
            }
        }

        HitDetection.Reset();
        return false;
    }

    public struct HitData
    {
        public Vector3 point;
        public float distance;
        public GameObject gameObject;
        public HitZone hitZone;
    }

    public delegate bool IsValidHit(HitInfo hit, Agent instigator, Vector3 hitDir, out bool agentHitHimself, bool checkDead = false);
}
