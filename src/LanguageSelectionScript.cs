/*
 * Runs the language selection screen. Each language handler plays the button sound and sets I2
 * Localization's current language to a fixed name. Every frame, Update turns every button back on
 * and then turns off the one whose name matches the current language, so the active choice shows
 * as unavailable. OkayButton starts the closing animation. FadeDone loads the next scene and
 * writes RunFirstTime as 1 to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I2.Loc;

public class LanguageSelectionScript : MonoBehaviour
{
    public string sceneToLoad;
    [SerializeField] private Animator anim;

    /// <summary>
    /// PlayerPrefs key and the value written under it when the screen is left.
    /// </summary>
    private string key = "RunFirstTime";
    int value = 0;

    public Button EnglishButton;
    public Button JapaneseButton;
    public Button KoreanButton;
    public Button TCButton;
    public Button SCButton;
    public Button FrenchButton;
    public Button italianButton;
    public Button GermanyButton;
    public Button SpanishButton;
    public Button RussianButton;


    /// <summary>
    /// Every button field must be assigned, or the loop throws on the first one that is null. The
    /// name comparisons are exact, so a current language such as "Portuguese" matches no branch and
    /// leaves all ten buttons enabled.
    /// </summary>
    void Update()
    {
        // Only the current language's button stays disabled, so the player can switch back.
        foreach (Button button in new Button[] { EnglishButton, JapaneseButton, KoreanButton, TCButton, SCButton, FrenchButton, italianButton, GermanyButton, SpanishButton, RussianButton })
        {
            button.interactable = true;
        }

        if (LocalizationManager.CurrentLanguage == "English")
        {
            EnglishButton.interactable = false;
        }
        else if (LocalizationManager.CurrentLanguage == "Japanese")
        {
            JapaneseButton.interactable = false;
        }
        else if (LocalizationManager.CurrentLanguage == "Korean")
        {
            KoreanButton.interactable = false;
        }
        else if (LocalizationManager.CurrentLanguage == "TC")
        {
            TCButton.interactable = false;
        }
        else if (LocalizationManager.CurrentLanguage == "SC")
        {
            SCButton.interactable = false;
        }
        else if (LocalizationManager.CurrentLanguage == "French")
        {
            FrenchButton.interactable = false;
        }
        else if (LocalizationManager.CurrentLanguage == "Italian")
        {
            italianButton.interactable = false;
        }
        else if (LocalizationManager.CurrentLanguage == "German")
        {
            GermanyButton.interactable = false;
        }
        else if (LocalizationManager.CurrentLanguage == "Spanish")
        {
            SpanishButton.interactable = false;
        }
        else if (LocalizationManager.CurrentLanguage == "Russian")
        {
            RussianButton.interactable = false;
        }
    }


    /// <summary>
    /// Each handler sets only the language; Update disables the matching button on the next frame.
    /// </summary>
    public void GetEnglishLanguage()
    {
        C_GameManager.Instance.ButtonSFX();
        LocalizationManager.CurrentLanguage = "English";
    }

    public void GetJapaneseLanguage()
    {
        C_GameManager.Instance.ButtonSFX();
        LocalizationManager.CurrentLanguage = "Japanese";
    }


    public void GetKoreanLanguage()
    {
        C_GameManager.Instance.ButtonSFX();
        LocalizationManager.CurrentLanguage = "Korean";
    }


    /// <summary>
    /// Sets the short name "TC", which Update also checks for.
    /// </summary>
    public void GetTradiChineseLanguage()
    {
        C_GameManager.Instance.ButtonSFX();
        LocalizationManager.CurrentLanguage = "TC";
    }

    public void GetSimplyChineseLanguage()
    {
        C_GameManager.Instance.ButtonSFX();
        LocalizationManager.CurrentLanguage = "SC";
    }

    public void GetFrenchLanguage()
    {
        C_GameManager.Instance.ButtonSFX();
        LocalizationManager.CurrentLanguage = "French";
    }

    public void GetItalianLanguage()
    {
        C_GameManager.Instance.ButtonSFX();
        LocalizationManager.CurrentLanguage = "Italian";
    }

    public void GetGermanyLanguage()
    {
        C_GameManager.Instance.ButtonSFX();
        LocalizationManager.CurrentLanguage = "German";
    }

    public void GetSpanishLanguage()
    {
        C_GameManager.Instance.ButtonSFX();
        LocalizationManager.CurrentLanguage = "Spanish";
    }

    public void GetRussianLanguage()
    {
        C_GameManager.Instance.ButtonSFX();
        LocalizationManager.CurrentLanguage = "Russian";
    }

    /// <summary>
    /// Does not change the scene directly; the scene change happens in FadeDone.
    /// </summary>
    public void OkayButton()
    {
        anim.SetTrigger("LanguageEndingScene");
    }

    /// <summary>
    /// LoadScene finishes on a later frame, so the PlayerPrefs write below still runs during this
    /// call.
    /// </summary>
    public void FadeDone()
    {
        SceneManager.LoadScene(sceneToLoad);
        value = 1;
        PlayerPrefs.SetInt(key, value);
    }
}
