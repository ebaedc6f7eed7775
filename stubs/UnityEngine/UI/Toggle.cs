// Stand-in for UnityEngine.UI.Toggle (Unity engine).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// An on/off control: a left click on an active, interactable toggle flips isOn. Every change of
    /// isOn raises onValueChanged; in a ToggleGroup the others switch off first.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;

        [SerializeField]
        private ToggleGroup m_Group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        [NonSerialized]
        private ToggleGroup _registeredGroup;

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        /// <summary>
        /// The group when it is live: active and in the same hierarchy as this toggle (a group the
        /// view left unset may come back as a detached placeholder, which does not count).
        /// </summary>
        private ToggleGroup ActiveGroup
        {
            get
            {
                if (m_Group == null || !m_Group.isActiveAndEnabled || m_Group.transform.root != transform.root)
                {
                    return null;
                }

                return m_Group;
            }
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

            isOn = !isOn;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Register();
        }

        protected override void OnDisable()
        {
            Unregister();
            base.OnDisable();
        }

        internal void SwitchOffForGroup(bool sendCallback)
        {
            if (!m_IsOn)
            {
                return;
            }

            m_IsOn = false;
            if (sendCallback)
            {
                onValueChanged.Invoke(false);
            }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }

            ToggleGroup liveGroup = ActiveGroup;
            if (!value && liveGroup != null && !liveGroup.allowSwitchOff && !liveGroup.AnyOtherToggleOn(this))
            {
                return;
            }

            m_IsOn = value;
            if (value && liveGroup != null)
            {
                liveGroup.NotifyToggleOn(this, sendCallback);
            }

            if (sendCallback)
            {
                if (onValueChanged == null)
                {
                    onValueChanged = new ToggleEvent();
                }

                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void Register()
        {
            if (_registeredGroup != null && _registeredGroup != m_Group)
            {
                _registeredGroup.UnregisterToggle(this);
                _registeredGroup = null;
            }

            if (m_Group != null)
            {
                m_Group.RegisterToggle(this);
                _registeredGroup = m_Group;
            }
        }

        private void Unregister()
        {
            if (_registeredGroup != null)
            {
                _registeredGroup.UnregisterToggle(this);
                _registeredGroup = null;
            }
        }
    }
}
