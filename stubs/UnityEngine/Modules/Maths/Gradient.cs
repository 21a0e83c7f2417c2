// Stand-in for the Unity engine (UnityEngine): Gradient with its colour keys, evaluated by blending the keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set { m_ColorKeys = (GradientColorKey[])value.Clone(); Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time)); }
        }

        // Alpha keys are Unity's default (opaque throughout), as nothing sets others.
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            int i = 0;
            while (i < m_ColorKeys.Length && m_ColorKeys[i].time < time) i++;
            if (m_ColorKeys.Length == 0) { }
            else if (i == 0) c = m_ColorKeys[0].color;
            else if (i == m_ColorKeys.Length) c = m_ColorKeys[i - 1].color;
            else
            {
                var k0 = m_ColorKeys[i - 1]; var k1 = m_ColorKeys[i];
                c = Color.Lerp(k0.color, k1.color, (time - k0.time) / (k1.time - k0.time));
            }
            c.a = 1f;
            return c;
        }
    }
}
