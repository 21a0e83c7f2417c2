// Stand-in for Unity UI (UnityEngine.UI): Slider — value kept within min/max, raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Clamps value to minValue..maxValue, raising onValueChanged on change; unlike Unity, fillRect
    /// and handleRect never move.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float m_MinValue, m_MaxValue = 1f, m_Value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}
