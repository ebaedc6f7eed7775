/*
 * Builds the main menu's swipeable screens. It opens the PVP, deck, shop, social and event panels
 * through the UI manager and moves each, in that order, into the content of a
 * HorizontalScrollSnap. It also registers itself with the main menu controller so scrolling can be
 * switched off. An event listener lets other code jump the snap to a screen index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MainMenuHorizontalScrollSnap : BasePanel
{
    public static System.Action ResetScrollBarSize;
    private HorizontalScrollSnap horizontalScrollSnap;
    [SerializeField]
    private ScrollRect scrollRect;
    private Transform horizontalScrollSnapContent;

    void Awake()
    {
        horizontalScrollSnap = GetComponentInChildren<HorizontalScrollSnap>();
        horizontalScrollSnapContent = transform.Find("Horizontal Scroll Snap/Content");
    }

    private void Start()
    {
        // The page indicator is the ToggleGroup under the sibling BottomMainMenuPanel, reached
        // through the parent.
        horizontalScrollSnap.Pagination = transform.parent.Find("BottomMainMenuPanel/ToggleGroup").gameObject;
        C_GameManager.Instance.currentScreenManager.GetGameController<C_MainMenu>().horizontalScrollSnap = this;

        Locator.UIManager.OpenPanel<PVPPanel>();
        // SetParent appends each panel as the last child, so the call order here fixes each
        // panel's screen index, starting with PVP at 0.
        Locator.UIManager.GetPanel(typeof(PVPPanel)).transform.SetParent(horizontalScrollSnapContent, false);

        Locator.UIManager.OpenPanel<DeckPanel>();
        Locator.UIManager.GetPanel(typeof(DeckPanel)).transform.SetParent(horizontalScrollSnapContent, false);

        Locator.UIManager.OpenPanel<ShopPanel>();
        Locator.UIManager.GetPanel(typeof(ShopPanel)).transform.SetParent(horizontalScrollSnapContent, false);

        Locator.UIManager.OpenPanel<SocialPanel>();
        Locator.UIManager.GetPanel(typeof(SocialPanel)).transform.SetParent(horizontalScrollSnapContent, false);

        Locator.UIManager.OpenPanel<EventPanel>();
        Locator.UIManager.GetPanel(typeof(EventPanel)).transform.SetParent(horizontalScrollSnapContent, false);
    }

    /// <summary>
    /// The ScrollRect and the snap are switched together, so the view neither drags nor snaps while
    /// disabled.
    /// </summary>
    public void DisableScrolling(bool isTrue)
    {
        if (isTrue)
        {
            scrollRect.enabled = false;
            horizontalScrollSnap.enabled = false;
        }
        else
        {
            scrollRect.enabled = true;
            horizontalScrollSnap.enabled = true;
        }
    }

    public override void AddListener()
    {
        Framework.Common.Event.EventDispatcher.AddListener<int>("PanelEvent.OnHorizontalScrollSnapGoToScreen", OnHorizontalScrollSnapGoToScreen);
    }
    public override void RemoveListener()
    {
        Framework.Common.Event.EventDispatcher.RemoveListener<int>("PanelEvent.OnHorizontalScrollSnapGoToScreen", OnHorizontalScrollSnapGoToScreen);
    }

    void OnHorizontalScrollSnapGoToScreen(int index)
    {
        horizontalScrollSnap.GoToScreen(index);
    }
}
