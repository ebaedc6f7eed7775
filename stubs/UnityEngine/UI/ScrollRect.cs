// Stand-in for UnityEngine.UI.ScrollRect (Unity engine).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A scroll view as plain state: the normalized position (0..1 on each axis; vertical 1 is the
    /// top, where a view starts), the velocity and the linked scrollbars, whose values follow the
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
        private bool m_Horizontal = true;

        [SerializeField]
        private bool m_Vertical = true;

        [SerializeField]
        private Scrollbar m_HorizontalScrollbar;

        [SerializeField]
        private Scrollbar m_VerticalScrollbar;

        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [NonSerialized]
        private float _horizontalPosition;

        [NonSerialized]
        private float _verticalPosition = 1f;

        [NonSerialized]
        private Vector2 _velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set { m_HorizontalScrollbar = value; }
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

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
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

        public Vector2 normalizedPosition
        {
            get { return new Vector2(_horizontalPosition, _verticalPosition); }
            set { SetPosition(value.x, value.y); }
        }

        public virtual void StopMovement()
        {
            _velocity = new Vector2(0f, 0f);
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
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.value = x;
            }

            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.value = y;
            }

            onValueChanged.Invoke(new Vector2(x, y));
        }
    }
}
