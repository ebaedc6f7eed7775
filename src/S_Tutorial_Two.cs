/*
 * Runs a step-by-step battle tutorial through the Animator on this object and the shared highlight
 * overlay. TutorialRoutine caches the controllers, sets both batteries, stops core regeneration,
 * starts the grid with set tile flags, and locks every player card and the five player platforms.
 * After the grid's first fill, the player tower starts and two guided swipes follow. Tile clear
 * callbacks and the grid's OnFillDone event chain these steps, with the second guide redrawn after
 * each fill until the second swipe lands. That swipe places the AI hero, unlocks cards and
 * platforms, starts game time and waits for a hero to be played. Most handlers detach themselves
 * from their event or button when they fire.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// Unity adds an Animator when this component is added, so the GetComponent call in
/// InitializeController finds one.
/// </summary>
[RequireComponent(typeof(Animator))]
public class S_Tutorial_Two : S_Tutorial {
    //References and other various variables
    private S_Unit _myHeroRef;
    private C_Tower controllerTower;
    private C_TowerControl_AI towerAi;
    private C_Battle controllerBattle;
    private C_Grid controllerGrid;
    private C_BattleScreenManager battleScreenManager;
    /// <summary>
    /// Filled in OnGridFirstFillEnd and read by OnSecondTileSwiped. The array of the same name in
    /// TutorialRoutine is a local that shadows this field, so the field stays null until the first
    /// fill ends.
    /// </summary>
    private S_BattlePlatform[] towerPlatforms;
    /// <summary>
    /// The instance of gridBlackout, created on first use by SetActiveGridBlackout and reused
    /// afterwards.
    /// </summary>
    private GameObject gridBlackoutRef;

    [Header("References")]
    public GameObject gridBlackout;
    public Animator anim;
    public Text textCenter;
    public TutorialTextConfig[] textConfigPerPhase;
    public Button canceller;
    public GameObject ooglyFinger;
    public GameObject matchText;
    public GameObject getText;
    public GameObject highlightOverlay;
    public Sprite highlight1;
    public Sprite highlight2;
    public Animator anim2;
    public RuntimeAnimatorController tutorialGuideController;

    [Header("Tutorial Settings")]
    public HeroId aiHero = HeroId.SQUARREL;
    public int aiHeroLevel = 1;


    #region Initialize and Tutorial
    public override IEnumerator InitializeController() {
        anim = GetComponent<Animator>();
        yield break;
    }
    public override IEnumerator PostInitSetting() {
        yield break;
    }

    public void Start() {
        highlightOverlay = GameObject.FindGameObjectWithTag("TutorialOverlay");
        highlightOverlay.SetActive(false);
        anim2 = highlightOverlay.GetComponent<Animator>();
        anim2.runtimeAnimatorController = tutorialGuideController;
    }
    public override IEnumerator TutorialRoutine() {
        //Setting controllers
        battleScreenManager = (C_BattleScreenManager) screenManager;
        // Missing controllers end the routine quietly. The AI control cast below throws if the
        // second tower's control is not a C_TowerControl_AI.
        controllerBattle = 
            battleScreenManager.GetGameController<C_Battle>();
        if(controllerBattle == null) yield break;
        controllerGrid = 
            battleScreenManager.GetGameController<C_Grid>();
        if(controllerGrid == null) yield break;
        controllerTower = 
            controllerBattle.controllerTowerPlayers[0];
        if(controllerTower == null) yield break;
        towerAi = (C_TowerControl_AI) 
            controllerBattle.controllerTowerPlayers[1].towerControl;

        // The player battery starts full and the AI battery at 0.8 of its range, and main core
        // regeneration is then turned off on both towers.
        controllerBattle.controllerTowerPlayers[0].battleBatteries[0].SetNormalizedBatteryValue(1);
        controllerBattle.controllerTowerPlayers[1].battleBatteries[0].SetNormalizedBatteryValue(0.8f);

        controllerBattle.controllerTowerPlayers[0].MainCoreRegenActive = false;
        controllerBattle.controllerTowerPlayers[1].MainCoreRegenActive = false;

        controllerGrid.StartGrid();
        // Sets the flags false, true, false, true on every tile. OnFirstTileSwiped later uses a
        // two-argument overload, and OnSecondTileSwiped turns all four flags on.
        controllerGrid.SetAllTileActive(false, true, false, true);

        // The handler unsubscribes itself, so it reacts to the first fill only.
        controllerGrid.OnFirstFillEnd += OnGridFirstFillEnd;

        //Lock player card draggability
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

        //Disable the tower platforms
        S_BattlePlatform[] towerPlatforms = 
            controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();
        // All five player platforms stay locked until OnSecondTileSwiped unlocks them through the
        // towerPlatforms field.
        towerPlatforms[0].SetPlatformLockedState(true);
        towerPlatforms[1].SetPlatformLockedState(true);
        towerPlatforms[2].SetPlatformLockedState(true);
        towerPlatforms[3].SetPlatformLockedState(true);
        towerPlatforms[4].SetPlatformLockedState(true);

        yield break;
    }

    #endregion

    #region Miscellaneous
    private void SetActiveGridBlackout(bool isTrue) {
        // Creates one copy of the prefab on the first call; later calls only toggle that copy.
        if(gridBlackoutRef == null) {
            gridBlackoutRef = Instantiate(gridBlackout);
        }
        gridBlackoutRef.SetActive(isTrue);
    }
    private void SetGridGuideAnim(int index) {
        anim.SetInteger("GuideIndex", index);
    }
    private void SetAnimIdle() {
        anim.Play("Idle");
    }
    #endregion

    #region Grid Guide
    /// <summary>
    /// Raises the finger prompt; OnFirstCancel lowers it again, plays Phase_2 and removes itself
    /// from the canceller.
    /// </summary>
    public void OnPhaseOneEnd() {
        anim.SetBool("FingerPop", true);
    }
    public void OnFirstCancel() {
        anim.Play("Phase_2");
        anim.SetBool("FingerPop", false);
        canceller.onClick.RemoveListener(OnFirstCancel);
    }
    public void OnPhaseTwoEnd() {
        highlightOverlay.GetComponent<SpriteRenderer>().sprite = highlight1;

        highlightOverlay.SetActive(true);
        anim.Play("MatchTextPhaseIn");
        anim2.SetInteger("GuideInt", 1);
        matchText.SetActive(true);

        // Only tiles (5,3) and (5,4) are turned on, and clearing (5,3) calls OnFirstTileSwiped.
        controllerGrid.SetTileActive(5, 3, true, true);
        controllerGrid.SetTileActive(5, 4, true, true);
        controllerGrid.SetTileOnClearCallback(5, 3, OnFirstTileSwiped);
    }

    public void OnGridFirstFillEnd(object sender, EventArgs args) {
        controllerBattle.controllerTowerPlayers[0].StartTower();
        // Stores the player platforms in the field that OnSecondTileSwiped later unlocks.
        towerPlatforms = controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();

        anim.Play("Phase_2");

        controllerGrid.OnFirstFillEnd -= OnGridFirstFillEnd;
    }

    public void OnFirstTileSwiped(object sender, EventArgs args) {
        getText.SetActive(true);
        highlightOverlay.SetActive(false);

        anim.Play("GetTextPhaseIn");
        anim2.SetInteger("GuideInt", 0);
        

        // Applies the two-argument tile overload to every tile before the next guide.
        controllerGrid.SetAllTileActive(false, true);
        // From now on, SetSecondGridGuide runs after every grid refill and reapplies the highlight
        // and tile settings, until OnSecondTileSwiped detaches it.
        controllerGrid.OnFillDone += SetSecondGridGuide;
    }

    private void SetSecondGridGuide(object sender, EventArgs args) {
        highlightOverlay.GetComponent<SpriteRenderer>().sprite = highlight2;

        highlightOverlay.SetActive(true);
        anim2.SetInteger("GuideInt", 2);
        
        controllerGrid.SetTileActive(5, 3, true, true);
        controllerGrid.SetTileActive(5, 4, true, true);
        // Uses the same two tiles as the first guide, but the clear callback sits on (5,4) this
        // time.
        controllerGrid.SetTileOnClearCallback(5, 4, OnSecondTileSwiped);
    }
    #endregion

    #region SquarrelPlayed
    /// <summary>
    /// Ends the guided grid part: it hides the guides, places the AI hero at platform index 2 of
    /// the AI tower, unlocks all five cards and platforms, and starts game time.
    /// </summary>
    public void OnSecondTileSwiped(object sender, EventArgs args) {
        anim.Play("GetTextPhaseOut");
        anim2.Play("Idle");
        highlightOverlay.SetActive(false);
        
        SetGridGuideAnim(0);
        // Stops the second guide from being redrawn on later fills.
        controllerGrid.OnFillDone -= SetSecondGridGuide;

        //Initial AI Hero
        HeroCard aiHeroCardInfo = G_FormulaOne.GenerateHeroCard(aiHeroLevel, D_AllStaticDatas.GetHeroCardInfo(aiHero));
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

        // Waits for the player to play a hero; OnSquarrelPlayed removes this handler when it runs.
        controllerTower.OnHeroPlayed += OnSquarrelPlayed;

        //Enable the tower platforms
        towerPlatforms[0].SetPlatformLockedState(false);
        // Relies on the field set in OnGridFirstFillEnd, which runs before any swipe can happen.
        towerPlatforms[1].SetPlatformLockedState(false);
        towerPlatforms[2].SetPlatformLockedState(false);
        towerPlatforms[3].SetPlatformLockedState(false);
        towerPlatforms[4].SetPlatformLockedState(false);
        controllerBattle.StartGameTime();
        controllerBattle.SetGameTimeState(true);
    }
    /// <summary>
    /// Places another AI hero at the same platform index, blacks out the grid with all tiles off,
    /// and frees only the Squarrel card while waiting for it to be pressed. It detaches itself from
    /// OnFillDone, so it runs once per subscription.
    /// </summary>
    private void SetPhaseThree(object sender, EventArgs args) {
        HeroCard aiHeroCardInfo = G_FormulaOne.GenerateHeroCard(aiHeroLevel, D_AllStaticDatas.GetHeroCardInfo(aiHero));
        controllerBattle.controllerTowerPlayers[1].PlaceHero(aiHeroCardInfo, 2, false, true, null, true, true);

        controllerGrid.SetAllTileActive(false, false, false, false);
        SetActiveGridBlackout(true);
        anim.Play("Phase_3");

        anim.SetBool("FingerPop", true);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SQUARREL).OnCardPressed += OnSquarrelCardPressed;
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(false);
        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SQUARREL).SetDraggableState(true);
        controllerGrid.OnFillDone -= SetPhaseThree;
    }
    /// <summary>
    /// Plays Phase_4 and swaps the card-pressed hook for a hero-played hook, so OnSquarrelPlayed
    /// follows once the hero is played.
    /// </summary>
    public void OnSquarrelCardPressed(object sender, EventArgs args) {
        SetPhaseFour();

        ((C_TowerControl_Player) controllerBattle.controllerTowerPlayers[0].towerControl)
            .GetBattleCardByHeroId(HeroId.SQUARREL).OnCardPressed -= OnSquarrelCardPressed;
        controllerTower.OnHeroPlayed += OnSquarrelPlayed;
    }
    private void SetPhaseFour() {
        anim.Play("Phase_4");
    }
    public void OnSquarrelPlayed(object sender, PlayHeroInfo args) {
        // Returns the Animator to Idle, runs the phase five and phase six steps at once through
        // PhaseFiveCancel, then lifts the grid blackout.
        SetAnimIdle();

        PhaseFiveCancel();
        SetActiveGridBlackout(false);

        controllerTower.OnHeroPlayed -= OnSquarrelPlayed;
    }
    #endregion

    #region Squarrel Skill Usage
    private void SetPhaseFive() {
        anim.Play("Phase_5");
    }
    public void OnPhaseFiveEnd() {
        anim.SetBool("FingerPop", true);
        canceller.onClick.AddListener(PhaseFiveCancel);
    }
    private void PhaseFiveCancel() {
        // Stores the player's unit at platform index 2 in _myHeroRef; CheckSkillGauge polls that
        // reference for SpecialReady.
        _myHeroRef = controllerBattle.controllerTowerPlayers[0].GetTowerUnitAtPlatform(2);
        SetAnimIdle();

        controllerGrid.SetAllTileActive(true, true, true, true);

        anim.SetBool("FingerPop", false);
        canceller.onClick.RemoveListener(PhaseFiveCancel);

        // Calls the phase six step directly, so the battle is marked started without a second
        // button press.
        PhaseSixCancel();
    }
    #endregion

    #region Squarrel Skill Usage 1
    private void SetPhaseSix() {
        anim.Play("Phase_6");
        anim.SetBool("FingerPop", true);
        // PhaseSixCancel removes this listener when it runs, so one press handles phase six once.
        canceller.onClick.AddListener(PhaseSixCancel);
    }
    private void PhaseSixCancel() {
        SetAnimIdle();

        canceller.onClick.RemoveListener(PhaseSixCancel);
        // Marks the battle as started and sets the clock running; OnSecondTileSwiped already
        // started it.
        controllerBattle.OnBattleStarted();
        controllerBattle.SetGameTimeState(true);
    }
    /// <summary>
    /// Polls once per frame until the stored hero's special is ready, then shows phase six. With no
    /// stored hero it skips the wait and only yields one final frame.
    /// </summary>
    private IEnumerator CheckSkillGauge() {
        if(_myHeroRef != null) {
            while(_myHeroRef.SpecialReady == false) {
                yield return null;
            }

            SetPhaseSix();
        }

        yield return null;
    }
    #endregion
}
