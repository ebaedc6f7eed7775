/*
 * Shows one localized term in both the fitter and content texts and hides itself on cancel, first
 * running an optional stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class S_NameAlreadyExist : MonoBehaviour
{
    public Text txtFitter;
    public Text txtContent;

    public Localize mMLocInstFitter;
    public Localize mMLocInstContent;

    private System.Action _extraOnClickFunc;

    private void OnDisable()
    {
        _extraOnClickFunc = null;
    }

    public void SetText(string text, System.Action onClickFunc = null)
    {
        C_LocalizationManager.instance.SetLocalizationTerm(mMLocInstContent, text);
        C_LocalizationManager.instance.SetLocalizationTerm(mMLocInstFitter, text);

        // A null callback keeps any earlier one, but OnDisable clears it, so it must be passed
        // again each time the panel is shown.
        if (onClickFunc != null)
        {
            _extraOnClickFunc = onClickFunc;
        }
    }

    public void OnCancellerClicked()
    {
        if (_extraOnClickFunc != null)
        {
            _extraOnClickFunc();
        }

        this.gameObject.SetActive(false);
    }
}
