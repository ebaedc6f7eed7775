// Stand-in for UnityEngine.UI.Button (Unity engine).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A button: a left click runs onClick when the button is active and interactable.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get
            {
                // A null m_OnClick is replaced here with a new event; Unity's getter returns the
                // field as it is.
                if (m_OnClick == null)
                {
                    m_OnClick = new ButtonClickedEvent();
                }

                return m_OnClick;
            }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (!IsActive() || !IsInteractable())
            {
                return;
            }

            onClick.Invoke();
        }
    }
}
