/*
 * Drives the main-menu battle panel. It builds one entry per area into a horizontal scroll view,
 * enlarges and bobs the selected entry, and starts a battle for it. InitAreas must run after Awake
 * has cached the scroll content and buttons, because it fills levelTransformList and every later
 * index-based step reads that list. dimensionIndex is the selected area and prevDimIndex the
 * selection before the current move; OnLeftButton and OnRightButton read both, so callers set
 * dimensionIndex first and copy it into prevDimIndex afterwards. The battle button sends area 0 to
 * TutorialWait and any other area to PVPWait, which builds a battle board and switches scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework.Common.Event;

public class PVPPanel : BasePanel
{
    public GameObject dimensionPrefab;
    /// <summary>
    /// Invoked only through CheckArea, which skips it while nothing is assigned.
    /// </summary>
    [HideInInspector] public System.Action<AreaId> CheckAreaUnlock = null;
    /// <summary>
    /// Number of entries InitAreas has built; the checks that guard dimensionIndex + 1 compare
    /// against it.
    /// </summary>
    [HideInInspector] public int levelCount = 0;
    /// <summary>
    /// Used both as an index into levelTransformList and, cast to AreaId, as the battle area. This
    /// only lines up while static area order matches area id values, as CheckIfAreaUnlock also
    /// assumes.
    /// </summary>
    [HideInInspector] public int dimensionIndex = 0;
    [HideInInspector] public int prevDimIndex = 0;

    [Header("Leaderboard rewards")]
    [SerializeField] private GameObject leaderboardRewardPrefab;
    [SerializeField] private Transform rewardSpawnPoint;

    [SerializeField] private LeanTweenType tweenType = LeanTweenType.easeOutCirc;

    private Button ProfileButton;
    private Button BattleButton;

    private ChestSlotTimer chesttimer;
    private Button LeftButton;
    private Button RightButton;
    private Text _playerName;
    private Text _trophiesText;
    private RectTransform scrollViewContentRectTransform;
    /// <summary>
    /// Horizontal distance the content moves per area. It is negative, so OnRightButton (which adds
    /// it) shifts content left. Example: from x 0, two right steps give a target of -810.
    /// </summary>
    private int perDimensionScrollValue = -405;
    private float levelSelectionScrollSpeedTime = 0.3f;
    /// <summary>
    /// Accumulated tween target rather than the live position, so a step made while a tween is
    /// still running adds to the pending target.
    /// </summary>
    private Vector2 scrollViewContentPosition = new Vector2(0, 0);

    private Vector2 previousScrollViewContentPosition = new Vector2(0, 0);
    private List<RectTransform> levelTransformList = new List<RectTransform>();
    /// <summary>
    /// Scale for entries that are not selected; levelImageScale is used for the selected one.
    /// </summary>
    private Vector2 initialImageScale = new Vector2(0.75f, 0.75f);
    private Vector2 levelImageScale = new Vector2(1.1f, 1.1f);
    private Color defaultColor = Color.white;
    /// <summary>
    /// Bob endpoint: the resting position with y set to 50. It is taken once from the first
    /// selected entry in InitAreas and reused for every entry, so all entries are expected to share
    /// the same local resting position.
    /// </summary>
    private Vector3 levelImageMoveTargetPositon;
    private Vector3 initialLevelImagePositon;

    private GameObject EffectImg;
    /// <summary>
    /// Half-transparent white set in InitAreas; it dims the entry left behind and the entry after
    /// the selection.
    /// </summary>
    private Color alphaColor;
    public static System.Action UpdateFreeChestIcon;

    /// <summary>
    /// Flipped on each OnSetAsLastSibling call, so successive calls alternate between raising the
    /// canvas and restoring it.
    /// </summary>
    private bool isSwitchGemTabCanvasOrder = true;
    private Vector2 zeroPosition = Vector2.zero;

    /// <summary>
    /// RemoveListener must drop these same handlers and event names, or the dispatcher keeps
    /// calling into this panel.
    /// </summary>
    public override void AddListener()
    {
        EventDispatcher.AddListener<string>("TutorialEvent.OnSetAsLastSibling", OnSetAsLastSibling);
        EventDispatcher.AddListener<bool>("TutorialEvent.OnRestoreUiState", OnRestoreUiState);
    }

    public override void RemoveListener()
    {
        EventDispatcher.RemoveListener<string>("TutorialEvent.OnSetAsLastSibling", OnSetAsLastSibling);
        EventDispatcher.RemoveListener<bool>("TutorialEvent.OnRestoreUiState", OnRestoreUiState);
    }

    /// <summary>
    /// The path must name a child that has both a Canvas and a GraphicRaycaster. The first call
    /// turns on override sorting at order 1 and raycasting, so that child draws above its siblings
    /// and takes clicks. The next call turns both off again.
    /// </summary>
    private void OnSetAsLastSibling(string path)
    {
        Canvas canvas = transform.Find(path).GetComponent<Canvas>();
        GraphicRaycaster graphicRaycaster = canvas.GetComponent<GraphicRaycaster>();

        if (isSwitchGemTabCanvasOrder)
        {
            canvas.overrideSorting = isSwitchGemTabCanvasOrder;
            graphicRaycaster.enabled = isSwitchGemTabCanvasOrder;
            canvas.sortingOrder = 1;
        }
        else
        {
            canvas.overrideSorting = isSwitchGemTabCanvasOrder;
            graphicRaycaster.enabled = isSwitchGemTabCanvasOrder;
        }

        isSwitchGemTabCanvasOrder = !isSwitchGemTabCanvasOrder;
    }

    private void OnRestoreUiState(bool isOn)
    {
        // Only the raycaster is switched, so the button stays visible but stops receiving clicks
        // while this is off.
        BattleButton.GetComponent<GraphicRaycaster>().enabled = isOn;
    }

    private void Awake()
    {
        chesttimer = transform.GetComponent<ChestSlotTimer>();
        ProfileButton = transform.GetComponent<Button>("ProfileButton");
        ProfileButton.onClick.AddListener(OnProfileButton);

        BattleButton = transform.GetComponent<Button>("BattleButton");
        BattleButton.onClick.AddListener(OnBattleButton);

        LeftButton = transform.GetComponent<Button>("LeftButton");
        LeftButton.onClick.AddListener(OnLeftArrow);
        // Hidden at start because the first area has nothing to its left.
        LeftButton.gameObject.SetActive(false);

        RightButton = transform.GetComponent<Button>("RightButton");
        RightButton.onClick.AddListener(OnRightArrow);

        scrollViewContentRectTransform = transform.Find("Scroll View/Viewport/Content").GetComponent<RectTransform>();
        _playerName = transform.GetComponent<Text>("ProfileButton/userNameText");
        _trophiesText = transform.GetComponent<Text>("ProfileButton/TrophyBG/Text");

        // Seeds the scroll target from the content's current layout position, so per-area offsets
        // are added relative to it.
        scrollViewContentPosition = scrollViewContentRectTransform.anchoredPosition;

        EffectImg = transform.Find("EffectImg").gameObject;

        // Registers this panel with the main-menu controller.
        C_GameManager.Instance.currentScreenManager.GetGameController<C_MainMenu>().pvpPanel = this;
    }

    private void Start()
    {
        InitPlayerInfo();
        DisplayLeaderboardRewards();
    }

    private void InitPlayerInfo()
    {
        _playerName.text = C_PlayerManager.Instance.playerData.PlayerName;
        _trophiesText.text = C_PlayerManager.Instance.playerData.PlayerTrophies.ToString();
    }

    /// <summary>
    /// Coroutine that instantiates one entry per area in static-data order and records child 0 of
    /// each entry for scaling and bobbing. From tutorial step 5 on, each area is checked against
    /// the trophy count as it is added, which can step the selection right during the loop.
    /// Afterwards it enlarges the selected entry, dims the next one, starts the bob and shows the
    /// left arrow when the selection is not the first area. The final one-second wait holds any
    /// caller that yields on this.
    /// </summary>
    public IEnumerator InitAreas()
    {
        alphaColor = defaultColor;
        alphaColor.a = 0.5f;
        AreaStaticInfo[] allAreas = D_AllStaticDatas.GetAllAreaInfo();

        foreach (AreaStaticInfo arw in allAreas)
        {
            levelCount++;
            GameObject areaInstance = Instantiate(dimensionPrefab, scrollViewContentRectTransform, false);
            areaInstance.GetComponent<S_AreaDetail>().InitAreaInfo(this, arw);
            areaInstance.GetComponent<S_DimensionTooltipObject>().areaId = arw.areaId;
            levelTransformList.Add(areaInstance.transform.GetChild(0).GetComponent<RectTransform>());

            // Before tutorial step 5 no area is checked, so dimensionIndex stays 0 and the
            // tutorial area stays selected.
            if (C_PlayerManager.Instance.playerData.TutorialProgress >= 5)
            {
                CheckIfAreaUnlock(arw);
            }
        }

        levelTransformList[dimensionIndex].localScale = levelImageScale;
        levelImageMoveTargetPositon = levelTransformList[dimensionIndex].anchoredPosition;
        initialLevelImagePositon = levelImageMoveTargetPositon;
        // The bob runs from the resting position to y = 50 and back. Example: an entry resting at
        // (0, 0) moves between y 0 and 50, one second each way.
        levelImageMoveTargetPositon.y = 50;

        // The last area has no following entry to dim.
        if (dimensionIndex + 1 < levelCount)
        {
            levelTransformList[dimensionIndex + 1].localScale = initialImageScale;
            levelTransformList[dimensionIndex + 1].GetComponent<Image>().color = alphaColor;
        }

        // The ping-pong loop runs until LeanTween.cancel is called on this entry in a step method.
        LeanTween.move(levelTransformList[dimensionIndex], levelImageMoveTargetPositon, 1f).setLoopType(LeanTweenType.linear).setLoopPingPong();
        LeftButton.gameObject.SetActive(dimensionIndex > 0);
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Spawns one reward item for each leaderboard reward the player holds, passing the reward's
    /// instance id. Rewards whose id has no static info are skipped.
    /// </summary>
    private void DisplayLeaderboardRewards()
    {
        LeaderboardRewardInfo rewardInfo = null;

        for (int i = 0; i < C_PlayerManager.Instance.playerData.AllLeaderboardRewards.Count; i++)
        {
            rewardInfo = null;
            rewardInfo = D_AllStaticDatas.GetLeaderboardRewardInfo(C_PlayerManager.Instance.playerData.AllLeaderboardRewards[i].rewardId);

            if (rewardInfo != null)
            {
                S_LeaderboardRewards _rewardObj = Instantiate(leaderboardRewardPrefab, rewardSpawnPoint, false).GetComponent<S_LeaderboardRewards>();
                _rewardObj.Initialize(rewardInfo, C_PlayerManager.Instance.playerData.AllLeaderboardRewards[i].rewardInstanceId);
            }
        }
    }

    /// <summary>
    /// When trophies meet the area's requirement, it selects that area and repeats single steps as
    /// many times as the distance from prevDimIndex: left when negative, right when positive.
    /// Example: prev 0 and area 2 give dimensionVal 2, so OnRightButton runs twice and the scroll
    /// target moves by -810. Each repeat moves the target one area, while the highlight work reuses
    /// the same two indices. Across a full pass, the last area in iteration order that meets its
    /// requirement ends up selected.
    /// </summary>
    private void CheckIfAreaUnlock(AreaStaticInfo _areaInfo)
    {
        if (C_PlayerManager.Instance.playerData.PlayerTrophies >= _areaInfo.throphyRequired)
        {
            dimensionIndex = (int)_areaInfo.areaId;
            int dimensionVal = dimensionIndex - prevDimIndex;

            if (dimensionVal < 0)
            {
                for (int i = 0; i < Mathf.Abs(dimensionVal); i++)
                {
                    OnLeftButton();
                }
            }
            else if (dimensionVal > 0)
            {
                for (int i = 0; i < Mathf.Abs(dimensionVal); i++)
                {
                    OnRightButton();
                }
            }
            prevDimIndex = dimensionIndex;
        }
    }

    /// <summary>
    /// Reruns the unlock check with current trophies. prevDimIndex still holds the current
    /// selection, so the content scrolls only by the difference.
    /// </summary>
    public void ReCheckAreaUnlock()
    {
        AreaStaticInfo[] allAreas = D_AllStaticDatas.GetAllAreaInfo();

        foreach (AreaStaticInfo arw in allAreas)
        {
            if (C_PlayerManager.Instance.playerData.TutorialProgress >= 5)
            {
                CheckIfAreaUnlock(arw);
            }
        }
    }

    private void CheckArea(AreaId id)
    {
        if (CheckAreaUnlock != null)
        {
            CheckAreaUnlock(id);
        }
    }
    /// <summary>
    /// Expects dimensionIndex (new) and prevDimIndex (old) to be set already. It shrinks, stops and
    /// dims the old entry and enlarges and brightens the new one. The effect and battle button are
    /// hidden while the content tweens one area to the right. When the tween completes, the new
    /// entry snaps to its rest position and starts bobbing.
    /// </summary>
    private void OnLeftButton()
    {
        scrollViewContentPosition.x -= perDimensionScrollValue;
        EffectImg.SetActive(false);
        levelTransformList[prevDimIndex].localScale = initialImageScale;
        levelTransformList[dimensionIndex].localScale = levelImageScale;
        // Stops the old entry's bob so only the selected entry moves.
        LeanTween.cancel(levelTransformList[prevDimIndex]);
        levelTransformList[prevDimIndex].GetComponent<Image>().color = alphaColor;
        Debug.Log("Dimension Index = " + dimensionIndex);
        levelTransformList[dimensionIndex].localScale = levelImageScale;
        levelTransformList[dimensionIndex].GetComponent<Image>().color = defaultColor;
        BattleButton.gameObject.SetActive(false);
        LeanTween.move(scrollViewContentRectTransform, scrollViewContentPosition, levelSelectionScrollSpeedTime).setEase(tweenType).setOnComplete(() =>
        {
            EffectImg.SetActive(true);
            BattleButton.gameObject.SetActive(true);
            // Snapping back first makes each new bob start from the resting y.
            levelTransformList[dimensionIndex].anchoredPosition = initialLevelImagePositon;
            LeanTween.move(levelTransformList[dimensionIndex], levelImageMoveTargetPositon, 1f).setLoopType(LeanTweenType.linear).setLoopPingPong();
        });
    }

    /// <summary>
    /// Mirror of OnLeftButton that scrolls one area left. It also dims the entry after the new
    /// selection when there is one.
    /// </summary>
    private void OnRightButton()
    {
        scrollViewContentPosition.x += perDimensionScrollValue;
        EffectImg.SetActive(false);
        levelTransformList[prevDimIndex].localScale = initialImageScale;
        LeanTween.cancel(levelTransformList[prevDimIndex]);
        levelTransformList[prevDimIndex].GetComponent<Image>().color = alphaColor;
        levelTransformList[dimensionIndex].localScale = levelImageScale;
        levelTransformList[dimensionIndex].GetComponent<Image>().color = defaultColor;

        if (dimensionIndex < levelCount - 1)
        {
            levelTransformList[dimensionIndex + 1].GetComponent<Image>().color = alphaColor;
        }
        BattleButton.gameObject.SetActive(false);
        LeanTween.move(scrollViewContentRectTransform, scrollViewContentPosition, levelSelectionScrollSpeedTime).setEase(tweenType).setOnComplete(() =>
        {
            EffectImg.SetActive(true);
            BattleButton.gameObject.SetActive(true);
            levelTransformList[dimensionIndex].anchoredPosition = initialLevelImagePositon;
            LeanTween.move(levelTransformList[dimensionIndex], levelImageMoveTargetPositon, 1f).setLoopType(LeanTweenType.linear).setLoopPingPong();
        });
    }

    /// <summary>
    /// The arrows step the selection one area, as CheckIfAreaUnlock does, and only onto areas that
    /// are unlocked; the left arrow shows while there is an area to go back to.
    /// </summary>
    private void OnLeftArrow()
    {
        // The first area has nothing to go back to.
        if (dimensionIndex <= 0)
        {
            return;
        }
        dimensionIndex--;
        OnLeftButton();
        prevDimIndex = dimensionIndex;
        LeftButton.gameObject.SetActive(dimensionIndex > 0);
    }

    private void OnRightArrow()
    {
        AreaStaticInfo[] allAreas = D_AllStaticDatas.GetAllAreaInfo();
        // Short-circuiting matters here: on the last area the first test returns before allAreas
        // is indexed past its end. The requirement is looked up in static-data order, which must
        // match the entry order.
        if (dimensionIndex + 1 >= levelCount || C_PlayerManager.Instance.playerData.TutorialProgress < 5
            || C_PlayerManager.Instance.playerData.PlayerTrophies < allAreas[dimensionIndex + 1].throphyRequired)
        {
            return;
        }
        dimensionIndex++;
        OnRightButton();
        prevDimIndex = dimensionIndex;
        LeftButton.gameObject.SetActive(true);
    }

    public void EnableBattleButton(bool isTrue)
    {
        // Changes clickability only, not visibility; OnBattleButton disables it and this turns it
        // back on.
        BattleButton.interactable = isTrue;
    }

    /// <summary>
    /// Waits for the matchmaking coroutine when a manager exists, then assembles both sides and
    /// builds the battle board for the selected area. The player's deck uses the current deck
    /// without empty slots, each card at its owned hero level.
    /// </summary>
    private IEnumerator PVPWait()
    {
        MatchmakingManager matchmakingManager = MatchmakingManager.instance;
        if (matchmakingManager != null)
        {
            yield return matchmakingManager.StartCoroutine(matchmakingManager.IEnStartMatchMaking());
        }
        Debug.Log("Do");
        C_PlayerManager playerManager = C_PlayerManager.Instance;

        DeckInfo player1Deck = new DeckInfo();

        string player1Name = playerManager.playerData.PlayerName;

        int player1Trophy = playerManager.playerData.PlayerTrophies;
        int player1Level = playerManager.PlayerLevel;

        List<ConsumablesInfo> player1ConsumableInfo = playerManager.playerData.PlayerConsumables.consumablesList;
        Debug.Log("Re");

        int playerDataCardCount = playerManager.playerData.CurrentDeck.currentDeckHeroes.Count;
        int cardsCount = 0;

        foreach (HeroId hr in playerManager.playerData.CurrentDeck.currentDeckHeroes)
        {
            if (hr != HeroId.HERO_ID_NOHERO)
            {
                cardsCount++;
            }
        }

        // The non-empty slots are counted first so the array is exactly that size.
        player1Deck.cards = new CardInfo[cardsCount];

        Debug.Log("Mi");

        for (int i = 0; i < playerDataCardCount; i++)
        {
            if (playerManager.playerData.CurrentDeck.currentDeckHeroes[i] != HeroId.HERO_ID_NOHERO)
            {
                CardInfo card = new CardInfo();
                card.heroId = playerManager.playerData.CurrentDeck.currentDeckHeroes[i];
                card.level = playerManager.playerData.GetHeroDataByHeroId(card.heroId).heroLevel;

                // Fills from the back while counting down, so cards end up in reverse deck order.
                // Example: deck [A, none, B] gives size 2, with A at index 1 and B at index 0.
                player1Deck.cards[cardsCount - 1] = card;
                cardsCount--;
            }
        }

        // An AI profile is picked by trophies even when online, because it is also passed to the
        // board.
        SO_AISettings aiSettings = D_AllStaticDatas.GetRandomAiProfile(player1Trophy);
        Debug.Log("Fa");

        DeckInfo player2Deck;
        string player2Name;
        int player2Level;
        int player2Trophy;

        // While connected through Photon, the opponent comes from the matchmaking manager.
        // Otherwise it comes from the AI profile, with a random name from its pool and a trophy
        // count from the formula.
        if (PhotonNetwork.connected)
        {
            player2Deck = matchmakingManager.otherPlayerDeck;
            player2Name = matchmakingManager.otherPlayerName;
            player2Level = matchmakingManager.otherPlayerLevel;
            player2Trophy = matchmakingManager.otherPlayerTrophies;
        }
        else
        {
            player2Deck = aiSettings.aiDeck;
            player2Name = aiSettings.aiNamePool[Random.Range(0, aiSettings.aiNamePool.Length)];
            player2Level = (int)aiSettings.aiLevel;
            player2Trophy = G_FormulaOne.GetAiTrophyValue(player1Trophy, D_AllStaticDatas.GetAiTrophyRandomRange());
        }


        // The opponent takes no consumables into the battle.
        List<ConsumablesInfo> player2ConsumableInfo = null;
        Debug.Log("So");

        // Coins depend on the player's level and trophies, the trophy gain on both trophy counts,
        // and chest rarity on the player's current chest cycle.
        BattleReward reward = new BattleReward()
        {
            coinGain = G_FormulaOne.BattleGainCoin(player1Level, player1Trophy),
            trophyGain = G_FormulaOne.BattleGainTrophy(player1Trophy, player2Trophy),
            chestRarity = D_AllStaticDatas.GetChestRarityOfCycle(playerManager.playerData.PlayerAddInfo.currentChestCycle)
        };

        BattlePenalty penalty = new BattlePenalty()
        {
            trophyLoss = G_FormulaOne.BattleLossTrophy(player1Trophy, player2Trophy)
        };

        BattleBoard board = C_GameManager.Instance.GenerateBattleBoard((AreaId)dimensionIndex, player1Deck, player1ConsumableInfo, player1Level, player1Trophy, player1Name, player2Deck, player2ConsumableInfo, player2Level, player2Trophy, player2Name, reward, penalty, aiSettings);
        C_GameManager.Instance.battleBoard = board;

        // A half-second pause, then a fading switch to the battle scene. GamePlayed is counted as
        // soon as the switch starts.
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(C_GameManager.Instance.SwitchScene("10_BattleScreen", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f),
            C_GameManager.Instance.FakeLoad(0f, 0.5f, 1f)));
        C_GameManager.Instance.GamePlayed++;
    }

    /// <summary>
    /// Progress of 5 or more is clamped to 4, so later steps reuse the last tutorial board.
    /// Example: progress 2 loads "Tutorial/SpecificData/Tutorial_2_BattleBoardData" from Resources.
    /// </summary>
    private IEnumerator TutorialWait(int tutorialIndex)
    {
        if (tutorialIndex >= 5)
        {
            tutorialIndex = 4;
        }
        SO_BattleBoardData battleBoard = Resources.Load<SO_BattleBoardData>("Tutorial/SpecificData/Tutorial_" + tutorialIndex + "_BattleBoardData");
        C_GameManager.Instance.battleBoard = battleBoard.boardData;

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(C_GameManager.Instance.SwitchScene("10_BattleScreen", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f),
            C_GameManager.Instance.FakeLoad(0f, 0.5f, 1f)));
    }

    private int GetTutorialIndex()
    {
        int tutorialIndex = 0;

        tutorialIndex = C_PlayerManager.Instance.playerData.TutorialProgress;

        return tutorialIndex;
    }

    /// <summary>
    /// Disables the button at once so repeated clicks do not start a second search. Both routines
    /// start on the game manager and are stored in searchGameRoutine. Unity ties a coroutine to the
    /// object that started it, so these keep running even if this panel is disabled.
    /// </summary>
    private void OnBattleButton()
    {
        BattleButton.interactable = false;
        C_GameManager.Instance.ButtonSFX();
        int num = dimensionIndex;
        // Area 0 is the tutorial area and goes to a fixed tutorial board instead of matchmaking.
        if (num != 0)
        {
            Locator.UIManager.OpenPanel<MatchmakingPanel>(BattleButton, this);
            MatchmakingManager.inMatch = true;
            C_GameManager.Instance.searchGameRoutine = C_GameManager.Instance.StartCoroutine(PVPWait());
            EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", true);
        }
        else
        {
            EventDispatcher.TriggerEvent("TutorialEvent.OnNextStep");
            C_GameManager.Instance.searchGameRoutine = C_GameManager.Instance.StartCoroutine(TutorialWait(GetTutorialIndex()));
        }
    }

    private void OnProfileButton()
    {
        // Opens the profile popup and announces that a popup is open.
        Locator.UIManager.OpenPanel<ProfilePanel>();
        EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", true);
        C_GameManager.Instance.ButtonSFX();
    }
}
