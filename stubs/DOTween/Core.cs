// Stand-in for DOTween's core delegates, update modes, path and path options (no DOTween here).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Core.Enums
{
    // Update: a frame step, callbacks fire; Goto: a jump, no callbacks.
    public enum UpdateMode { Update, Goto }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// Keeps only the lock axes and look-ahead; DOTween's PathOptions also holds orientation,
    /// closed-path and look-at settings.
    /// </summary>
    public struct PathOptions
    {
        internal AxisConstraint lockPositionAxis, lockRotationAxis;
        internal bool hasLookAt;
        internal float lookAhead;
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // A polyline or Catmull-Rom path sampled into a length table for constant-speed movement.
    public sealed class Path
    {
        readonly List<Vector3> samples = new List<Vector3>();
        readonly List<float> lengths = new List<float>();

        internal float length { get { return lengths[lengths.Count - 1]; } }

        internal Path(PathType type, Vector3[] points, int resolution)
        {
            resolution = type == PathType.Linear ? 1 : Mathf.Max(1, resolution) * 4;
            samples.Add(points[0]);
            for (int i = 0; i < points.Length - 1; i++)
            {
                Vector3 p0 = points[Mathf.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1];
                Vector3 p3 = i + 2 < points.Length ? points[i + 2] : p2 + (p2 - p1);
                if (i == 0) p0 = p1 - (p2 - p1);
                for (int s = 1; s <= resolution; s++)
                {
                    float t = (float)s / resolution;
                    samples.Add(type == PathType.Linear ? Vector3.Lerp(p1, p2, t) : CatmullRom(p0, p1, p2, p3, t));
                }
            }
            lengths.Add(0f);
            for (int i = 1; i < samples.Count; i++) lengths.Add(lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]));
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        // The point at a fraction (0..1) of the path's length.
        internal Vector3 GetPoint(float perc)
        {
            if (samples.Count == 1) return samples[0];
            float d = Mathf.Clamp01(perc) * length;
            int i = 1;
            while (i < lengths.Count - 1 && lengths[i] < d) i++;
            float seg = lengths[i] - lengths[i - 1];
            return Vector3.Lerp(samples[i - 1], samples[Mathf.Min(i, samples.Count - 1)], seg > 0f ? (d - lengths[i - 1]) / seg : 1f);
        }
    }
}
