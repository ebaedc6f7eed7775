/*
 * Runs a scripted battle tutorial as a chain of steps. TutorialRoutine fetches the battle and grid
 * controllers, sets both batteries, turns off main core regeneration, and locks every player card
 * and the five player platforms before starting the grid. After the grid's first fill, the player
 * tower starts and the Animator plays numbered phases. Two guided swipes advance it, each reported
 * by a per-tile clear callback; the second places the AI hero, unlocks cards and platforms and
 * starts game time. Later phases show localized text and wait on the shared canceller button,
 * while the highlight overlay's own Animator follows along through its GuideInt parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class S_Tutorial_Three : S_Tutorial {
    //Controller References
    private C_Tower controllerTowerPlayerLeft;
    /// <summary>
    /// Cached by TutorialRoutine: index 0 of the battle's tower list is used as the player side and
    /// index 1 as the AI side throughout this class.
    /// </summary>
    private C_Tower controllerTowerPlayerRight;
    /// <summary>
    /// Cast from the right tower's control in TutorialRoutine; the explicit cast throws if that
    /// control is not a C_TowerControl_AI.
    /// </summary>
    private C_TowerControl_AI towerAi;
    private C_Battle controllerBattle;
    private C_Grid controllerGrid;
    private C_BattleScreenManager battleScreenManager;

    //Unity References
    [Header("References")]
    public Animator anim;
    public Text textCenter;
    /// <summary>
    /// Read at indices 0, 1 and 2 by phases four, five and six, so it needs at least three entries.
    /// </summary>
    public TutorialTextConfig[] textConfigPerPhase;
    public Button canceller;
    public GameObject ooglyFinger;
    public Localize generalLocInst;
    public GameObject matchText;
    public GameObject getText;
    /// <summary>
    /// Overwritten in Start by the scene object tagged TutorialOverlay, so an inspector value here
    /// does not survive.
    /// </summary>
    public GameObject highlightOverlay;
    public Sprite highlight1;
    public Sprite highlight2;
    public Animator anim2;
    public RuntimeAnimatorController tutorialGuideController;

    /// <summary>
    /// The hero and level used to build the AI hero placed after the second guided swipe.
    /// </summary>
    [Header("Tutorial Settings")]
    public HeroId aiHero = HeroId.SQUARREL;
    public int aiHeroLevel = 1;



    #region Initialize and Tutorial
    public override IEnumerator InitializeController() {
        // Replaces any inspector-assigned Animator with the one on this GameObject.
        anim = GetComponent<Animator>();
        yield break;
    }
    public override IEnumerator PostInitSetting() {
        yield break;
    }

    public void Start() {
        // The overlay stays hidden until a guided swipe step shows it, and it gets the guide
        // controller so the GuideInt values set by later steps have states to drive.
        highlightOverlay = GameObject.FindGameObjectWithTag("TutorialOverlay");
        highlightOverlay.SetActive(false);
        anim2 = highlightOverlay.GetComponent<Animator>();
        anim2.runtimeAnimatorController = tutorialGuideController;
    }
    public override IEnumerator TutorialRoutine() {
        // Each lookup ends the routine quietly when a controller or tower is missing, leaving the
        // tutorial unstarted.
        battleScreenManager = (C_BattleScreenManager) screenManager;
        controllerBattle = 
            battleScreenManager.GetGameController<C_Battle>();
        if(controllerBattle == null) yield break;
        controllerGrid = 
            battleScreenManager.GetGameController<C_Grid>();
        if(controllerGrid == null) yield break;

        controllerTowerPlayerLeft = 
            controllerBattle.controllerTowerPlayers[0];
        controllerTowerPlayerRight = 
            controllerBattle.controllerTowerPlayers[1];
        if(controllerTowerPlayerLeft == null ||
            controllerTowerPlayerRight == null)
            yield break;
        towerAi = (C_TowerControl_AI) 
            controllerTowerPlayerRight.towerControl;

        // The player battery starts full and the AI battery at 0.8 of its range, and main core
        // regeneration is then switched off on both towers.
        controllerTowerPlayerLeft.battleBatteries[0].SetNormalizedBatteryValue(1);
        controllerTowerPlayerRight.battleBatteries[0].SetNormalizedBatteryValue(0.8f);

        controllerTowerPlayerLeft.MainCoreRegenActive = false;
        controllerTowerPlayerRight.MainCoreRegenActive = false;

        //Disable the tower platforms
        S_BattlePlatform[] towerPlatforms = 
            controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();
        // Indices 0 to 4 assume at least five platforms; these and the five hero cards stay locked
        // until OnSecondTileSwiped unlocks them.
        towerPlatforms[0].SetPlatformLockedState(true);
        towerPlatforms[1].SetPlatformLockedState(true);
        towerPlatforms[2].SetPlatformLockedState(true);
        towerPlatforms[3].SetPlatformLockedState(true);
        towerPlatforms[4].SetPlatformLockedState(true);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(true);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.COMBATWOMBAT).SetCardLockedState(true);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.HAPPYHORSIE).SetCardLockedState(true);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.PLATYPUSREX).SetCardLockedState(true);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SONICBELUGA).SetCardLockedState(true);

        // Called directly, so the grid setup happens at once rather than after a quick-tips close.
        OnQuickTipsClosed();
    }
    #endregion

    #region Quick Tips
    public void OnQuickTipsShown() {
        // OnQuickTipsCancel removes this listener again, so each show and cancel pair leaves the
        // button without stacked handlers.
        canceller.onClick.AddListener(OnQuickTipsCancel);
    }
    public void OnQuickTipsCancel() {
        anim.Play("CloseQuickTips");
        canceller.onClick.RemoveListener(OnQuickTipsCancel);
    }
    public void OnQuickTipsClosed() {
        // Every tile gets all four flags false before the fill; later steps turn on only the tiles
        // being taught.
        controllerGrid.StartGrid();
        controllerGrid.SetAllTileActive(false,
            false,
            false,
            false);

        // Queues four custom color drops, purple, red, blue and yellow, before the first fill
        // ends.
        controllerGrid.AddCustomColorDrop(ColorType.PURPLE);
        controllerGrid.AddCustomColorDrop(ColorType.RED);
        controllerGrid.AddCustomColorDrop(ColorType.BLUE);
        controllerGrid.AddCustomColorDrop(ColorType.YELLOW);

        // The handler unsubscribes itself, so the tower start runs once for each call of this
        // method.
        controllerGrid.OnFirstFillEnd += OnGridFirstFillEnd;

        anim.Play("QuickTipsIdle");
    }
    public void OnGridFirstFillEnd(object sender, EventArgs args) {
        // The player tower starts only once the grid has filled, and the Squarrel card stays
        // undraggable until OnSecondTileSwiped.
        controllerBattle.controllerTowerPlayers[0].StartTower();
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SQUARREL).SetDraggableState(false);
            
        anim.Play("Phase_1");

        controllerGrid.OnFirstFillEnd -= OnGridFirstFillEnd;
    }
    #endregion

    #region Grid Guide
    public void OnPhaseOneEnd() {
        // Of the tiles touched here, only (5,2) and (6,2) get true as the first flag, while (6,0),
        // (6,1), (6,3) and (6,4) get false. Clearing (5,2) calls OnFirstTileSwiped.
        controllerGrid.SetTileActive(6, 0, false, true);
        controllerGrid.SetTileActive(6, 1, false, true);
        controllerGrid.SetTileActive(6, 3, false, true);
        controllerGrid.SetTileActive(6, 4, false, true);

        controllerGrid.SetTileActive(5, 2, true, true);
        controllerGrid.SetTileActive(6, 2, true, true);
        highlightOverlay.GetComponent<SpriteRenderer>().sprite = highlight1;
        highlightOverlay.SetActive(true);
        anim.Play("MatchTextPhaseIn");
        anim2.SetInteger("GuideInt", 1);
        controllerGrid.SetTileOnClearCallback(5, 2, OnFirstTileSwiped);
    }

    /// <summary>
    /// Hides the overlay, resets GuideInt to 0 and turns every tile off again until OnPhaseTwoEnd
    /// opens the next set.
    /// </summary>
    public void OnFirstTileSwiped(object sender, EventArgs args) {
        anim.Play("Phase_2");
        highlightOverlay.SetActive(false);
        anim2.SetInteger("GuideInt", 0);
        controllerGrid.SetAllTileActive(false, false, false, false);
    }
    public void OnPhaseTwoEnd() {
        anim.Play("GetTextPhaseIn");

        highlightOverlay.GetComponent<SpriteRenderer>().sprite = highlight2;

        highlightOverlay.SetActive(true);
        anim2.SetInteger("GuideInt", 2);

        // (6,4) and (6,5) get true as the first flag, while (7,5) and (8,5) get false. Clearing
        // (6,4) calls OnSecondTileSwiped, which ends the guided grid part.
        controllerGrid.SetTileActive(6, 4, true, true);
        controllerGrid.SetTileActive(7, 5, false, true);
        controllerGrid.SetTileActive(6, 5, true, true);
        controllerGrid.SetTileActive(8, 5, false, true);
        
        controllerGrid.SetTileOnClearCallback(6, 4, OnSecondTileSwiped);
    }

    public void GridGuide2() {
        anim.SetInteger("GuideIndex", 2);
    }
    #endregion

    #region Medals
    public void OnPhaseThreeEnd() {

    }
    #endregion

    #region SquarrelPlayed
    /// <summary>
    /// Ends the guided part: it hides the guides, places the AI hero, unlocks all five cards and
    /// makes them draggable, unlocks all five platforms and starts the battle clock.
    /// </summary>
    public void OnSecondTileSwiped(object sender, EventArgs args) {
        anim.Play("GetTextPhaseOut");
        highlightOverlay.SetActive(false);
        anim2.SetInteger("GuideInt", 0);

        //Initial AI Hero
        HeroCard aiHeroCardInfo = G_FormulaOne.GenerateHeroCard(aiHeroLevel, D_AllStaticDatas.GetHeroCardInfo(aiHero));
        // The AI card is built from the static info for aiHero at aiHeroLevel and placed at
        // platform index 2 of the right tower.
        controllerBattle.controllerTowerPlayers[1].PlaceHero(aiHeroCardInfo, 2, false, true, null, true, true);
        
        controllerGrid.SetAllTileActive(true, true, true, true);
        
        //Reenable upper UI
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(false);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.COMBATWOMBAT).SetCardLockedState(false);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.HAPPYHORSIE).SetCardLockedState(false);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.PLATYPUSREX).SetCardLockedState(false);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SONICBELUGA).SetCardLockedState(false);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SQUARREL).SetDraggableState(true);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.COMBATWOMBAT).SetDraggableState(true);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.HAPPYHORSIE).SetDraggableState(true);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.PLATYPUSREX).SetDraggableState(true);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SONICBELUGA).SetDraggableState(true);

        controllerGrid.SetAllTileActive(true, true, true, true);

        //Enable the tower platforms
        anim.SetBool("FingerPop", false);
        S_BattlePlatform[] towerPlatforms = 
            controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();
        towerPlatforms[0].SetPlatformLockedState(false);
        towerPlatforms[1].SetPlatformLockedState(false);
        towerPlatforms[2].SetPlatformLockedState(false);
        towerPlatforms[3].SetPlatformLockedState(false);
        towerPlatforms[4].SetPlatformLockedState(false);
        // OnBattleStarted runs first, then the clock is started and set running.
        controllerBattle.OnBattleStarted();
        controllerBattle.StartGameTime();
        controllerBattle.SetGameTimeState(true);
    }
    #endregion

    #region AI Wriggles
    public void OnPhaseFourMid() {
        // Fills the center text from the first config; phases five and six use entries 1 and 2 the
        // same way.
        textConfigPerPhase[0].SetTextConfig(textCenter, generalLocInst);
        anim.SetInteger("GuideIndex", 1);
    }

    public void OnPhaseFourEnd() {
        // From here, each phase waits for one canceller press. The End method adds the listener,
        // and the Cancel method removes it and plays the next state, so one press advances exactly
        // one phase.
        canceller.onClick.AddListener(OnPhaseFourCancel);
    }

    public void OnPhaseFourCancel() {
        canceller.onClick.RemoveListener(OnPhaseFourCancel);
        anim.Play("Phase_5");
    }

    public void OnPhaseFiveMid() {
        textConfigPerPhase[1].SetTextConfig(textCenter, generalLocInst);
    }

    public void OnPhaseFiveEnd() {
        canceller.onClick.AddListener(OnPhaseFiveCancel);
    }

    public void OnPhaseFiveCancel() {
        canceller.onClick.RemoveListener(OnPhaseFiveCancel);
        anim.Play("Phase_6");
    }
    
    public void OnPhaseSixMid() {
        textConfigPerPhase[2].SetTextConfig(textCenter, generalLocInst);
    }
    public void OnPhaseSixEnd() {
        // Game time runs only until FakeTime pauses it 0.1 s later, and the canceller is hooked at
        // once rather than after that delay.
        controllerBattle.SetGameTimeState(true);
        controllerBattle.StartGameTime();

        StartCoroutine(FakeTime());
        canceller.onClick.AddListener(OnPhaseSixCancel);
    }
    /// <summary>
    /// Waits 0.1 s of scaled time, then pauses the game clock.
    /// </summary>
    public IEnumerator FakeTime(){
        yield return new WaitForSeconds(0.1f);
        controllerBattle.SetGameTimeState(false);
    }
    public void OnPhaseSixCancel() {
        canceller.onClick.RemoveListener(OnPhaseSixCancel);
        anim.Play("Phase_7");
    }

    public void OnPhaseSevenEnd() {
        // The end of phase seven is the end of the tutorial.
        OnTutorialEnd();
    }
    #endregion

    #region Tutorial End
    public void OnTutorialEnd() {
        // Reopens every tile and frees the Squarrel card for dragging.
        controllerGrid.SetAllTileActive(true, true, true, true);

        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SQUARREL).SetDraggableState(true);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(false);
    }
    #endregion

    /// <summary>
    /// Feeds the AI a made-up clock. It starts at 180, calls OnGameTimeTick, waits one second and
    /// subtracts one. After the tick at 0 the value becomes -1 and is reset to 180 before the next
    /// tick, so the AI sees 180 down to 0 and then 180 again, 181 ticks per cycle. The loop has no
    /// exit and ends only when the coroutine is stopped or its object destroyed.
    /// </summary>
    public IEnumerator AIGameTick() {
        GameTimeInfo tempGameTime = new GameTimeInfo();
        tempGameTime.timeLeft = 180;

        while(true) {
            if(tempGameTime.timeLeft < 0) {
                tempGameTime.timeLeft = 180;
            }

            towerAi.OnGameTimeTick(this, tempGameTime);

            yield return new WaitForSeconds(1);

            tempGameTime.timeLeft--;
        }
    }
}
