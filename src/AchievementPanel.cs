/*
 * Popup panel with a scrolling list that closes through its X button or the Escape key. Awake
 * wires the button and scroll view by child path, and each refresh returns the list to the top.
 * Closing also reports the popup as gone and plays a close sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementPanel : PopUpPanel
{
    private Button XButton;
    private RectTransform rectTransform;
    private ScrollRect scrollRect;
    private Scrollbar Scrollbar;

	protected override void OnRefresh()
	{
        // 1 is the top end of a vertical ScrollRect, so a refreshed panel starts at the first
        // entry.
        scrollRect.verticalNormalizedPosition = 1f;
	}

	private void Awake()
	{
		rectTransform = GetComponent<RectTransform>();

		XButton = transform.GetComponent<Button>("Panel/XButton");
		XButton.onClick.AddListener(OnXButton);

        scrollRect = transform.GetComponent<ScrollRect>("Panel/ScrollRect");
        scrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);

        Scrollbar = transform.GetComponent<Scrollbar>("Panel/ScrollRect/Scrollbar");

    }

    private void OnScrollRectValueChanged(Vector2 value)
    {
        Scrollbar.size = 0;
    }

    private void Update()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnXButton();
        }
    }

	private void OnXButton()
	{
		Locator.UIManager.ClosePanel(GetType(),false);
		Framework.Common.Event.EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", false);

		if (Locator.AudioManager != null)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
		}
	}
}
