/*
 * Asks whether to quit. Yes exits the application; No, the X button and Escape all close the panel
 * through the UI manager, signal that the popup is closed, and play the close sound when an audio
 * manager exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.Common.Event;

public class QuitGamePanel : BasePanel
{
    private Button YesButton;
    private Button NoButton;
    private Button XButton;

    private void Awake()
    {
        YesButton = transform.GetComponent<Button>("Panel/YesButton/Button");
        YesButton.onClick.AddListener(OnYesButton);
        NoButton = transform.GetComponent<Button>("Panel/NoButton/Button");
        NoButton.onClick.AddListener(OnNoButton);
        XButton = transform.GetComponent<Button>("Panel/XButton/Button");
        XButton.onClick.AddListener(OnXButton);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnXButton();
        }
    }

    

    private void OnYesButton()
    {
        // Application.Quit has no effect when running in the Unity editor.
        Application.Quit();
    }

    private void OnNoButton()
    {
        // No takes the same closing path as the X button.
        OnXButton();
    }
    private void OnXButton()
    {
        Locator.UIManager.ClosePanel(GetType());
        EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", false);

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
        }
    }
}
