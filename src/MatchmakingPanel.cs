/*
 * Shows the waiting screen while a PVP match is being searched. SetParams takes the battle button
 * and the PVP panel. It then picks either a hero layout or a hint layout at random and shows the
 * current area with a neighbour on each side. OnEnable registers the panel with the matchmaking
 * manager. Cancelling undoes the search: it leaves the Photon room if connected, flags the manager
 * to stop, re-enables the battle button, stops the game manager's search coroutine and hides both
 * layouts.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class MatchmakingPanel : BasePanel
{
    public Image middleImg;
    public Image rightImg;
    public Image leftImg;
    public Text areaName;
    public Localize dimNameLocInst;

    public Image Hero_Name;
    public Image Hero_Background;

    public Sprite[] backgroundSprite;
    public Sprite[] heroNameSprite;
    public GameObject[] hint_background;

    /// <summary>
    /// Index of the chosen background: into backgroundSprite and heroNameSprite for the hero
    /// layout, or into hint_background for the hint layout.
    /// </summary>
    private int randNum;
    private int randCategory;

    public GameObject HeroGO;
    public GameObject HintGO;

    public Button Hero_CancelButton;
    public Button Hint_CancelButton;

    private Button CancelButton;
    private Button _battleButton;
    private PVPPanel _pvpRef;

    void Awake()
    {
        Hero_CancelButton.onClick.AddListener(OnCancelButton);
        Hint_CancelButton.onClick.AddListener(OnCancelButton);

        // All hint backgrounds start hidden, so only the one picked in InitAreaImg is visible.
        foreach(GameObject hint in hint_background)
        {
            hint.SetActive(false);
        }
    }

    public override void SetParams(params object[] args)
    {
        // args[0] is the battle button to re-enable on cancel, and args[1] is the PVP panel; both
        // must be set before InitAreaImg reads _pvpRef.
        _battleButton = (Button)args[0];
        _pvpRef = (PVPPanel)args[1];

        InitAreaImg();
        InitAreaName();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        MatchmakingManager.instance.matchmakingPanel = this;
    }

    private void OnCancelButton()
    {
        MatchmakingManager.inMatch = false;
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.LeaveRoom();
            MatchmakingManager.instance.StopAllCoroutines();
        }
        MatchmakingManager.instance.cancelFindMatch = true;
        _battleButton.interactable = true;
        Locator.UIManager.ClosePanel(GetType());
        C_GameManager.Instance.StopCoroutine(C_GameManager.Instance.searchGameRoutine);
        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnOpenPopUpPanel", false);
        hint_background[randNum].SetActive(false);
        HeroGO.SetActive(false);
        Hero_CancelButton.gameObject.SetActive(false);
        HintGO.SetActive(false);
        Hint_CancelButton.gameObject.SetActive(false);
        Locator.AudioManager?.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
    }

    public void ClosePanel()
    {
        // Clears the manager's reference first, then runs the same teardown as the cancel buttons.
        MatchmakingManager.instance.matchmakingPanel = null;
        Debug.Log("ClosePanel");
        OnCancelButton();
    }

    private void InitAreaImg()
    {
        // The integer overload excludes the upper bound, so this is 0 or 1: 1 shows the hero
        // layout and 0 the hint layout.
        randCategory = Random.Range(0, 2);

        if (randCategory == 1)
        {
            HeroGO.SetActive(true);
            Hero_CancelButton.gameObject.SetActive(true);
            // One index picks both the background and the hero name, so the two sprite arrays are
            // paired by position.
            randNum = Random.Range(0, backgroundSprite.Length);

            Hero_Background.sprite = backgroundSprite[randNum];
            Hero_Name.sprite = heroNameSprite[randNum]; 
        }
        else
        {
            HintGO.SetActive(true);
            Hint_CancelButton.gameObject.SetActive(true);
            randNum = Random.Range(0, hint_background.Length);
            hint_background[randNum].SetActive(true);
        }
        
        middleImg.sprite = D_AllStaticDatas.GetAreaInfo((AreaId)_pvpRef.dimensionIndex).areaSprite;

        // The neighbours wrap around: left of area 0 is area levelCount, and right of the last
        // area (levelCount - 1) is DIMENSION_0.
        if (_pvpRef.dimensionIndex - 1 < 0)
        {
            leftImg.sprite = D_AllStaticDatas.GetAreaInfo((AreaId)_pvpRef.levelCount).areaSprite;
        }
        else
        {
            leftImg.sprite = D_AllStaticDatas.GetAreaInfo((AreaId)_pvpRef.dimensionIndex - 1).areaSprite;
        }

        if (_pvpRef.dimensionIndex + 1 >= _pvpRef.levelCount)
        {
            rightImg.sprite = D_AllStaticDatas.GetAreaInfo(AreaId.DIMENSION_0).areaSprite;
        }
        else
        {
            rightImg.sprite = D_AllStaticDatas.GetAreaInfo((AreaId)_pvpRef.dimensionIndex + 1).areaSprite;
        }
    }

    private void InitAreaName()
    {
        C_LocalizationManager.instance.LocalizeDimensionName((AreaId)_pvpRef.dimensionIndex, dimNameLocInst);
    }
}
