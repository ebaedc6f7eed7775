/*
 * SetParams stores the confirm action and the message, and the buttons and Escape route to two
 * handlers. Both handlers end in ClosePanel, which closes the panel by its runtime type and raises
 * the popup-closed event. Confirm plays the button sound and then runs the action; the other paths
 * play the close sound.
 */
using System;
using Framework.Common.Event;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Yes/no prompt. args[0] is the Action run on confirm and args[1] the message shown; cancelling,
/// the X button and Escape only close it.
/// </summary>
public class ConfirmPurchasePanel : PopUpPanel
{
    private Button XButton;
    private Button _confirmButton;
    private Button _cancelButton;
    private Text _messageText;

    private Action _onConfirm;

    private void Awake()
    {
        XButton = transform.GetComponent<Button>("Panel/XButton");
        XButton.onClick.AddListener(OnXButton);
        _confirmButton = transform.GetComponent<Button>("Panel/ConfirmButton");
        _confirmButton.onClick.AddListener(OnConfirmButton);
        _cancelButton = transform.GetComponent<Button>("Panel/CancelButton");
        _cancelButton.onClick.AddListener(OnXButton);
        _messageText = transform.GetComponent<Text>("Panel/MessageText");
    }

    public override void SetParams(params object[] args)
    {
        // Fewer than two args throws; a null args[0] is accepted and makes confirm only close.
        _onConfirm = (Action)args[0];
        _messageText.text = (string)args[1];
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnXButton();
        }
    }

    private void OnConfirmButton()
    {
        C_GameManager.Instance.ButtonSFX();
        // Closing first means the popup-closed event has fired before the action runs.
        ClosePanel();
        if (_onConfirm != null)
        {
            _onConfirm();
        }
    }

    private void OnXButton()
    {
        ClosePanel();
        // Locator leaves AudioManager null until one is provided; the close sound is skipped then.
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
        }
    }

    private void ClosePanel()
    {
        // GetType gives the runtime type, so a ConfirmAdsPanel closes itself and not a
        // ConfirmPurchasePanel.
        Locator.UIManager.ClosePanel(GetType());
        EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", false);
    }
}
