/*
 * Shows a message pop-up configured by SetParams from a message, a callback and an optional style
 * index. With three arguments, a single OK button shows with okButtonSprite[style]. Style 0 closes
 * the pop-up silently and then runs the callback; any other style only closes it with a sound.
 * With fewer arguments, yes runs the callback and then closes silently, while no gets no listener
 * here.
 */
using Framework.Base.Managers;
using UnityEngine;
using UnityEngine.UI;

public class SocialPopUpPanel : PopUpPanel {

    public Text messageText;
    public Button okButton, yesButton, noButton;
    public Sprite[] okButtonSprite;

    public override void SetParams(params object[] args)
    {
        messageText.text = (string)args[0];

        if(args.Length == 3)
        {
            okButton.GetComponent<Image>().sprite = okButtonSprite[(int)args[2]];
            if((int)args[2] == 0)
            {
                okButton.onClick.AddListener(ClosePanelNoSound);
                okButton.onClick.AddListener((UnityEngine.Events.UnityAction)args[1]);
            }
            else
            {
                okButton.onClick.AddListener(ClosePanel);
            }
            okButton.gameObject.SetActive(true);
            yesButton.gameObject.SetActive(false);
            noButton.gameObject.SetActive(false);
        }
        else
        {
            yesButton.onClick.AddListener((UnityEngine.Events.UnityAction)args[1]);
            yesButton.onClick.AddListener(ClosePanelNoSound);
            okButton.gameObject.SetActive(false);
            yesButton.gameObject.SetActive(true);
            noButton.gameObject.SetActive(true);
        }
        
    }

    /// <summary>
    /// Clearing on disable stops listeners from piling up when the pop-up is reopened; noButton is
    /// left alone because SetParams adds nothing to it.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        okButton.onClick.RemoveAllListeners();
        yesButton.onClick.RemoveAllListeners();
    }

	/// <summary>
	/// Escape closes with a sound and runs no callback.
	/// </summary>
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			ClosePanel();
		}
	}

    public void ClosePanelNoSound()
    {
        Framework.Base.Managers.Locator.UIManager.ClosePanel(this.GetType());
    }

	public void ClosePanel()
	{
		Framework.Base.Managers.Locator.UIManager.ClosePanel(this.GetType());
		if(Locator.AudioManager != null) {
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
		}
	}
}
