// Stand-in for UnityEngine.UI.InputField (Unity engine).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A text entry: its text (cut to characterLimit when that is above 0), shown in its text
    /// component. A change of text raises onValueChanged; Engine.Type also raises onEndEdit, as
    /// finishing the edit does.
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
        private Text m_TextComponent;

        [SerializeField]
        private string m_Text = string.Empty;

        [SerializeField]
        private int m_CharacterLimit;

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
                if (m_CharacterLimit > 0 && next.Length > m_CharacterLimit)
                {
                    next = next.Substring(0, m_CharacterLimit);
                }

                if (next == m_Text)
                {
                    return;
                }

                m_Text = next;
                if (m_TextComponent != null && m_TextComponent.transform.root == transform.root)
                {
                    m_TextComponent.text = next;
                }

                onValueChanged.Invoke(next);
            }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = value; }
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
