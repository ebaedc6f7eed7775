// Stand-in for I2.Loc.Localize (I2 Localization).
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Shows the translation of <see cref="Term"/> in the Text of its GameObject: when the term is set,
    /// when the current language changes, and when enabled unless already shown in that language.
    /// </summary>
    public class Localize : MonoBehaviour
    {
        public string Term;

        private string _localizedLanguage;

        private void OnEnable()
        {
            LocalizationManager.Register(this);
            if (_localizedLanguage != LocalizationManager.CurrentLanguage)
            {
                OnLocalize();
            }
        }

        private void OnDisable()
        {
            LocalizationManager.Unregister(this);
        }

        private void OnDestroy()
        {
            LocalizationManager.Unregister(this);
        }

        public void SetTerm(string primary)
        {
            SetTerm(primary, null);
        }

        /// <summary>Sets the term (a null or empty one keeps the old) and shows it. The secondary term (a font) is not used here.</summary>
        public void SetTerm(string primary, string secondary)
        {
            if (!string.IsNullOrEmpty(primary))
            {
                Term = primary;
            }
            OnLocalize();
        }

        public void OnLocalize()
        {
            if (string.IsNullOrEmpty(Term))
            {
                return;
            }
            UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
            if (text != null)
            {
                text.text = ScriptLocalization.Get(Term);
                _localizedLanguage = LocalizationManager.CurrentLanguage;
            }
        }
    }
}
