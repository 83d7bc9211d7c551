// Stand-in for Unity's Animator, AnimationCurve and Keyframe (no animation engine here): the
// animator holds its parameters and the last state played; curves evaluate with Hermite splines.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        // Parameters by name (bool, float or int; a trigger is a bool, true until reset). Lists, not a
        // dictionary, so Instantiate gives each clone its own copy.
        readonly List<string> names = new List<string>();
        readonly List<object> values = new List<object>();
        // Stand-in only: the states asked for with Play, in order.
        public readonly List<string> playedStates = new List<string>();

        void Set(string name, object value) { int i = names.IndexOf(name); if (i < 0) { names.Add(name); values.Add(value); } else values[i] = value; }
        T Get<T>(string name) { int i = names.IndexOf(name); return i >= 0 && values[i] is T ? (T)values[i] : default(T); }
        public void SetBool(string name, bool value) { Set(name, value); }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetTrigger(string name) { Set(name, true); }
        public void ResetTrigger(string name) { Set(name, false); }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { playedStates.Add(stateName); }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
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
        public int length { get { return keys.Length; } }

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
