// Stand-in for UnityEngine.UI.InputField (Unity engine).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A text entry: its text. A change of text raises onValueChanged; Engine.Type also raises
    /// onEndEdit, as finishing the edit does.
    /// </summary>
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = string.Empty;

        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string next = value ?? string.Empty;
                if (next == m_Text)
                {
                    return;
                }

                // The text is stored as given, apart from null becoming empty; Unity also applies
                // the character limit and content validation first.
                m_Text = next;

                onValueChanged.Invoke(next);
            }
        }

        public SubmitEvent onEndEdit
        {
            get
            {
                if (m_OnEndEdit == null)
                {
                    m_OnEndEdit = new SubmitEvent();
                }

                return m_OnEndEdit;
            }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get
            {
                if (m_OnValueChanged == null)
                {
                    m_OnValueChanged = new OnChangeEvent();
                }

                return m_OnValueChanged;
            }
            set { m_OnValueChanged = value; }
        }
    }
}
