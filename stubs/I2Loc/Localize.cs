// Stand-in for I2.Loc.Localize (I2 Localization).
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Shows the translation of <see cref="Term"/> in the Text of its GameObject: when enabled, when
    /// the term is set, and when the current language changes.
    /// </summary>
    public class Localize : MonoBehaviour
    {
        public string Term;

        private void OnEnable()
        {
            LocalizationManager.Register(this);
            OnLocalize();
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
            }
        }
    }
}
