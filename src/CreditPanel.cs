/*
 * Credits popup whose text is copied once, in Awake, from the serialized credit asset. Closing by
 * the X button or Escape removes it through the UIManager, raises the popup-closed event and plays
 * the close sound.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Credits popup opened from the settings; shows the credit text asset.
/// </summary>
public class CreditPanel : PopUpPanel
{
    [SerializeField]
    private CreditScriptableObjectClass credit;

    private Button XButton;
    private Text ContentText;

    public static CreditPanel instance;

    void Awake()
    {
        // Each Awake overwrites instance, so it refers to the most recently created panel.
        instance = this;

        XButton = transform.GetComponent<Button>("Panel/XButton");
        XButton.onClick.AddListener(OnXButton);

        ContentText = transform.GetComponent<Text>("Panel/Scroll View/Viewport/Content/Text");
        ContentText.text = credit.content;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnXButton();
        }
    }

    private void OnXButton()
    {
        Locator.UIManager.ClosePanel(GetType());
        // Lets the settings panel take Escape again.
        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnOpenPopUpPanel", false);
        Locator.AudioManager?.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
    }
}
