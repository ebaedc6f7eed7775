// Stand-in for UnityEngine.UI.Scrollbar (Unity engine).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A scroll position (value, 0..1) and handle size (0..1); a change of value raises onValueChanged.</summary>
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_Value;

        [SerializeField]
        private float m_Size = 0.2f;

        [SerializeField]
        private ScrollEvent m_OnValueChanged = new ScrollEvent();

        /// <summary>
        /// Unlike Unity's Scrollbar, this stub has no numberOfSteps, so the value read back is
        /// never rounded to steps.
        /// </summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float next = value < 0f ? 0f : (value > 1f ? 1f : value);
                if (next == m_Value)
                {
                    return;
                }

                m_Value = next;
                onValueChanged.Invoke(next);
            }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }

        public ScrollEvent onValueChanged
        {
            get
            {
                if (m_OnValueChanged == null)
                {
                    m_OnValueChanged = new ScrollEvent();
                }

                return m_OnValueChanged;
            }
            set { m_OnValueChanged = value; }
        }
    }
}
