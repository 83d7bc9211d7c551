// Stand-in for Unity's Animator, AnimationCurve and Keyframe (no animation engine here): the
// animator holds its parameters; curves evaluate with Hermite splines.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        // Parameters by name (a trigger is a bool). Lists, not a
        // dictionary, so Instantiate gives each clone its own copy.
        readonly List<string> names = new List<string>();
        readonly List<object> values = new List<object>();

        void Set(string name, object value) { int i = names.IndexOf(name); if (i < 0) { names.Add(name); values.Add(value); } else values[i] = value; }
        public void SetFloat(string name, float value) { Set(name, value); }
        public void SetTrigger(string name) { Set(name, true); }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone(); System.Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time)); }

        // Clamped outside the keys; cubic Hermite between two keys (outTangent of the left, inTangent of the right).
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            Keyframe last = keys[keys.Length - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (keys[i].time < time) i++;
            Keyframe k0 = keys[i - 1], k1 = keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value; // stepped
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt
                 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
        }
    }
}
