/*
 * Shows the tutorial's description box, the Oggly figure, a pointing hand and a full-screen touch
 * blocker. Each of them changes only through the TutorialEvent events added in AddListener and
 * dropped in RemoveListener, and each pair of calls uses the same generic type, so every removal
 * matches its addition. Awake finds the children by path and records where the description box
 * starts. OnRefresh puts the box back there, so a position set by OnCustomConfiguration lasts only
 * until the next refresh.
 */
using Framework.Common.Event;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Overlay of the main-menu tutorial, opened and closed by TutorialUIManager, which drives it step
/// by step through the TutorialEvent events.
/// </summary>
public class TutorialPanel : BasePanel
{
    /// <summary>
    /// Where the description box goes in a tutorial whose data asks for the custom configuration.
    /// </summary>
    [SerializeField]
    private Vector2 customDescriptionPosition;

    private RectTransform DescriptionBox;
    private Localize DescriptionLocalize;
    private GameObject Oggly;
    private RectTransform Hand;
    private GameObject GlobalTouchBlocker;

    private Vector2 defaultDescriptionPosition;

    void Awake()
    {
        DescriptionBox = transform.GetComponent<RectTransform>("DescriptionBox");
        DescriptionLocalize = transform.GetComponent<Localize>("DescriptionBox/Text");
        // transform.Find returns null for a missing child, so reading gameObject here throws if
        // the prefab has no Oggly child; the same holds for GlobalTouchBlocker.
        Oggly = transform.Find("Oggly").gameObject;
        Hand = transform.GetComponent<RectTransform>("Hand");
        GlobalTouchBlocker = transform.Find("GlobalTouchBlocker").gameObject;

        // Taken from the prefab layout before any event moves the box, so it is the position
        // OnRefresh always returns to.
        defaultDescriptionPosition = DescriptionBox.anchoredPosition;
    }

    protected override void OnRefresh()
    {
        DescriptionBox.anchoredPosition = defaultDescriptionPosition;
    }

    public override void AddListener()
    {
        EventDispatcher.AddListener<string>("TutorialEvent.OnUpdateDescription", OnUpdateDescription);
        EventDispatcher.AddListener<bool>("TutorialEvent.OnIsDisplayOggly", OnIsDisplayOggly);
        EventDispatcher.AddListener<Vector2>("TutorialEvent.OnChangeHandPosition", OnChangeHandPosition);
        EventDispatcher.AddListener<bool>("TutorialEvent.OnBlockGlobalTouch", OnBlockGlobalTouch);
        EventDispatcher.AddListener("TutorialEvent.OnCustomConfiguration", OnCustomConfiguration);
    }

    public override void RemoveListener()
    {
        EventDispatcher.RemoveListener<string>("TutorialEvent.OnUpdateDescription", OnUpdateDescription);
        EventDispatcher.RemoveListener<bool>("TutorialEvent.OnIsDisplayOggly", OnIsDisplayOggly);
        EventDispatcher.RemoveListener<Vector2>("TutorialEvent.OnChangeHandPosition", OnChangeHandPosition);
        EventDispatcher.RemoveListener<bool>("TutorialEvent.OnBlockGlobalTouch", OnBlockGlobalTouch);
        EventDispatcher.RemoveListener("TutorialEvent.OnCustomConfiguration", OnCustomConfiguration);
    }

    /// <summary>
    /// The argument is a localization term, not display text; the localization manager resolves it
    /// into the description text.
    /// </summary>
    private void OnUpdateDescription(string term)
    {
        C_LocalizationManager.instance.SetLocalizationTerm(DescriptionLocalize, term);
    }

    private void OnIsDisplayOggly(bool isDisplay)
    {
        Oggly.SetActive(isDisplay);
    }

    /// <summary>
    /// Sets the anchored position, so the Vector2 is taken relative to the hand's anchors in its
    /// parent, not as a screen point.
    /// </summary>
    private void OnChangeHandPosition(Vector2 position)
    {
        Hand.anchoredPosition = position;
    }

    /// <summary>
    /// The blocker covers the whole screen and takes every touch that no raised canvas takes.
    /// </summary>
    private void OnBlockGlobalTouch(bool isBlock)
    {
        GlobalTouchBlocker.SetActive(isBlock);
    }

    private void OnCustomConfiguration()
    {
        DescriptionBox.anchoredPosition = customDescriptionPosition;
    }
}
