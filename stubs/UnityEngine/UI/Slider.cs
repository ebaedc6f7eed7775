// Stand-in for UnityEngine.UI.Slider (Unity engine).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A value kept between minValue and maxValue. Each
    /// change of value, also one caused by moving the limits, raises onValueChanged.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_MinValue;

        [SerializeField]
        private float m_MaxValue = 1f;

        [SerializeField]
        private float m_Value;

        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                if (m_MinValue == value)
                {
                    return;
                }

                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                if (m_MaxValue == value)
                {
                    return;
                }

                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public SliderEvent onValueChanged
        {
            get
            {
                if (m_OnValueChanged == null)
                {
                    m_OnValueChanged = new SliderEvent();
                }

                return m_OnValueChanged;
            }
            set { m_OnValueChanged = value; }
        }

        private void Set(float input)
        {
            // Reversed limits are swapped here, while Unity's Mathf.Clamp tests the minimum first:
            // with min 1 and max 0, an input of 0.5 stays 0.5 here but becomes 1 in Unity.
            float low = Math.Min(m_MinValue, m_MaxValue);
            float high = Math.Max(m_MinValue, m_MaxValue);
            float next = input < low ? low : (input > high ? high : input);
            if (next == m_Value)
            {
                return;
            }

            m_Value = next;
            onValueChanged.Invoke(next);
        }
    }
}
