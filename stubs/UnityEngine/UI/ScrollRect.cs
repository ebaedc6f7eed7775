// Stand-in for UnityEngine.UI.ScrollRect (Unity engine).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A scroll view as plain state: the normalized position (0..1 on each axis; vertical 1 is the
    /// top, where a view starts) and the linked vertical scrollbar, whose value follows the
    /// position. A change of position raises onValueChanged. Nothing moves by itself.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private Scrollbar m_VerticalScrollbar;

        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [NonSerialized]
        private float _horizontalPosition;

        [NonSerialized]
        private float _verticalPosition = 1f;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set { m_VerticalScrollbar = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get
            {
                if (m_OnValueChanged == null)
                {
                    m_OnValueChanged = new ScrollRectEvent();
                }

                return m_OnValueChanged;
            }
            set { m_OnValueChanged = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return _horizontalPosition; }
            set { SetPosition(value, _verticalPosition); }
        }

        public float verticalNormalizedPosition
        {
            get { return _verticalPosition; }
            set { SetPosition(_horizontalPosition, value); }
        }

        private void SetPosition(float x, float y)
        {
            x = x < 0f ? 0f : (x > 1f ? 1f : x);
            y = y < 0f ? 0f : (y > 1f ? 1f : y);
            if (x == _horizontalPosition && y == _verticalPosition)
            {
                return;
            }

            _horizontalPosition = x;
            _verticalPosition = y;
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.value = y;
            }

            onValueChanged.Invoke(new Vector2(x, y));
        }
    }
}
