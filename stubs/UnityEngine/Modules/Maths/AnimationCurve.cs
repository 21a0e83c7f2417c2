// Stand-in for the Unity engine (UnityEngine): AnimationCurve and Keyframe, evaluated with Hermite interpolation.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set { m_Keys = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); }
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) =>
            new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));

        public float Evaluate(float time)
        {
            var k = m_Keys;
            if (k.Length == 0) return 0f;
            // A time outside the keys holds the end key's value. Unity also offers loop and
            // ping-pong wrap modes, which this stub lacks.
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 1;
            while (k[i].time < time) i++;
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }
}
