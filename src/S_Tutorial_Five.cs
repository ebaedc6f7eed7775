/*
 * Scripts a guided tutorial battle: it freezes the battle, plays an intro cutscene, steers the
 * player through two forced tile matches, then unlocks hero cards and platforms and starts the
 * game against an AI fed by its own clock. TutorialRoutine sets up the starting state and plays
 * Phase_0. Later steps come from public handlers and from grid, card and tower events, and
 * handlers added with += are removed again once their step is done. The phase handlers depend on
 * fields set earlier: Start finds the highlight overlay, and TutorialRoutine caches the battle,
 * grid, towers and cutscene, so both must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class S_Tutorial_Five : S_Tutorial
{
    [Header("Tutorial Settings")]
    [Header("References")]
    public GameObject gridBlackout;

    #region Controllers

    C_ConsumableSelection controllerConsumableSelection;

    #region Towers

    /// <summary>
    /// Index 0 of controllerTowerPlayers is the player's tower, whose control is cast to
    /// C_TowerControl_Player. Index 1 is the opponent, whose control is cast to C_TowerControl_AI.
    /// </summary>
    C_Tower _controllerTowerPlayerLeft;
    C_Tower _controllerTowerPlayerRight;

    C_Battle controllerBattle;
    C_Grid controllerGrid;
    C_BattleScreenManager battleScreenManager;
    S_BattlePlatform[] towerPlatforms;
    C_TowerControl_AI _towerAi;
    #endregion

    #endregion

    #region Misc

    public Animator anim;
    public UnityEngine.UI.Button canceller;
    #endregion

    public GameObject ooglyFinger;
    public GameObject cutscenePrefab;

    GameObject gridBlackoutRef;

    public override IEnumerator InitializeController()
    {
        // Replaces any Animator assigned in the Inspector with the one on this object; every phase
        // change goes through it.
        anim = GetComponent<Animator>();
        yield break;
    }

    public override IEnumerator PostInitSetting()
    {
        yield break;
    }

    GameObject cutsceneObj;
    public GameObject matchText;
    public GameObject getText;

    public GameObject highlightOverlay;
    public Sprite highlight1;
    public Sprite highlight2;

    public Animator anim2;
    public RuntimeAnimatorController tutorialGuideController;

    /// <summary>
    /// FindGameObjectWithTag only finds active objects, so the overlay is looked up before being
    /// hidden and the reference is kept for later phases. Its Animator, anim2, gets the guide
    /// controller on which later phases set GuideInt.
    /// </summary>
    public void Start()
    {
        highlightOverlay = GameObject.FindGameObjectWithTag("TutorialOverlay");
        highlightOverlay.SetActive(false);

        anim2 = highlightOverlay.GetComponent<Animator>();
        anim2.runtimeAnimatorController = tutorialGuideController;
    }

    public override IEnumerator TutorialRoutine()
    {
        #region Early Initialization

        // The cast throws InvalidCastException unless screenManager is a C_BattleScreenManager;
        // C_Tutorial assigns screenManager before this routine runs.
        battleScreenManager = (C_BattleScreenManager)screenManager;
        controllerBattle = battleScreenManager.GetGameController<C_Battle>();
        if (controllerBattle == null)
            yield break;

        controllerGrid = battleScreenManager.GetGameController<C_Grid>();
        if (controllerGrid == null)
            yield break;

        _controllerTowerPlayerLeft = controllerBattle.controllerTowerPlayers[0];
        _controllerTowerPlayerRight = controllerBattle.controllerTowerPlayers[1];
        if (controllerBattle == null)
            yield break;

        // Requires the right tower's control to be a C_TowerControl_AI, or the cast throws.
        // AIGameTick later drives this AI.
        _towerAi = (C_TowerControl_AI)_controllerTowerPlayerRight.towerControl;

        // Starts the player's first battery full and the opponent's at 0.6, with core regen turned
        // off on both towers.
        _controllerTowerPlayerLeft.battleBatteries[0].SetNormalizedBatteryValue(1);
        _controllerTowerPlayerRight.battleBatteries[0].SetNormalizedBatteryValue(0.6f);
        _controllerTowerPlayerLeft.MainCoreRegenActive = false;
        _controllerTowerPlayerRight.MainCoreRegenActive = false;
        controllerGrid.StartGrid();
        // The grid starts with its tiles switched off; OnPhaseZeroEnd later enables only (5,3) and
        // (5,4).
        controllerGrid.SetAllTileActive(false, true, false, true);

        // Locks the player's first five platforms, and StartGame unlocks the same five. Indexes 0
        // to 4 require at least five platforms.
        S_BattlePlatform[] tempPlatforms = controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();
        tempPlatforms[0].SetPlatformLockedState(true);
        tempPlatforms[1].SetPlatformLockedState(true);
        tempPlatforms[2].SetPlatformLockedState(true);
        tempPlatforms[3].SetPlatformLockedState(true);
        tempPlatforms[4].SetPlatformLockedState(true);

        anim.Play("Phase_0");
        // Keeps the cutscene instance so that OnPhaseZeroMid can pause its Animator and
        // OnPhaseZeroEnd can destroy it.
        cutsceneObj = Instantiate(cutscenePrefab);

        StartCoroutine(CutsceneSFX());

        #endregion

        ((C_TowerControl_Player)_controllerTowerPlayerLeft.towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(true);
    }

    public void OnPhaseZeroMid()
    {
        // Pauses both the cutscene and the tutorial Animator and waits for the canceller button.
        // ResumeAnimation removes its own listener, so one click resumes once, and another pause
        // needs this method to run again.
        cutsceneObj.GetComponent<Animator>().enabled = false;
        anim.enabled = false;
        canceller.onClick.AddListener(ResumeAnimation);
    }

    private void ResumeAnimation()
    {
        cutsceneObj.GetComponent<Animator>().enabled = true;
        anim.enabled = true;
        canceller.onClick.RemoveListener(ResumeAnimation);
    }

    /// <summary>
    /// Ends the cutscene and starts Phase 1: the overlay shows highlight1 with GuideInt 1, and only
    /// tiles (5,3) and (5,4) are enabled. Clearing (5,3) leads to OnFirstTileSwiped.
    /// </summary>
    public void OnPhaseZeroEnd()
    {
        Destroy(cutsceneObj);
        highlightOverlay.GetComponent<SpriteRenderer>().sprite = highlight1;
        highlightOverlay.SetActive(true);
        anim.Play("Phase_1");
        anim2.SetInteger("GuideInt", 1);
        matchText.SetActive(true);
        controllerGrid.SetTileActive(5, 3, true, true);
        controllerGrid.SetTileActive(5, 4, true, true);
        controllerGrid.SetTileOnClearCallback(5, 3, OnFirstTileSwiped);
    }

    /// <summary>
    /// Starts the player's tower, caches its platforms and plays Phase_2, then detaches from
    /// OnFirstFillEnd so a later first-fill event does not repeat it.
    /// </summary>
    public void OnGridFirstFillEnd(object sender, EventArgs args)
    {
        controllerBattle.controllerTowerPlayers[0].StartTower();
        towerPlatforms = controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();
        anim.Play("Phase_2");
        controllerGrid.OnFirstFillEnd -= OnGridFirstFillEnd;
    }

    //Phase 1, First Tile Cleared
    public void OnFirstTileSwiped(object sender, EventArgs args)
    {
        getText.SetActive(true);
        highlightOverlay.SetActive(false);
        anim.Play("Phase_2");
        anim2.SetInteger("GuideInt", 0);
        // Switches the tiles off again while the grid refills. SetSecondGridGuide, attached to
        // OnFillDone, re-enables the two guided tiles after the refill.
        controllerGrid.SetAllTileActive(false, true);
        controllerGrid.OnFillDone += SetSecondGridGuide;
    }

    //Phase 2, Second Tile Click Guide
    private void SetSecondGridGuide(object sender, EventArgs args)
    {
        // Uses the same two tiles as Phase 1, but now clearing (5,4) advances. This handler stays
        // on OnFillDone, so it runs again on each fill until OnSecondTileSwiped removes it.
        highlightOverlay.GetComponent<SpriteRenderer>().sprite = highlight2;
        highlightOverlay.SetActive(true);
        anim2.SetInteger("GuideInt", 2);
        controllerGrid.SetTileActive(5, 3, true, true);
        controllerGrid.SetTileActive(5, 4, true, true);
        controllerGrid.SetTileOnClearCallback(5, 4, OnSecondTileSwiped);
    }

    //Phase 2, Second Tile Cleared
    public void OnSecondTileSwiped(object sender, EventArgs args)
    {
        // Ends the guided part: it detaches SetSecondGridGuide, enables the whole grid, unlocks
        // the five hero cards and makes them draggable, hides the blackout, then starts the battle
        // with StartGame and the AI clock.
        anim.Play("Phase_3");
        anim2.Play("Idle");
        highlightOverlay.SetActive(false);
        SetGridGuideAnim(0);
        controllerGrid.OnFillDone -= SetSecondGridGuide;
        controllerGrid.SetAllTileActive(true, true, true, true);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(false);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.COMBATWOMBAT).SetCardLockedState(false);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.HAPPYHORSIE).SetCardLockedState(false);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.PLATYPUSREX).SetCardLockedState(false);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SONICBELUGA).SetCardLockedState(false);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetDraggableState(true);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.COMBATWOMBAT).SetDraggableState(true);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.HAPPYHORSIE).SetDraggableState(true);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.PLATYPUSREX).SetDraggableState(true);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SONICBELUGA).SetDraggableState(true);
        anim.Play("Idle");
        SetActiveGridBlackout(false);
        StartGame();
        StartCoroutine(AIGameTick());
    }

    #region Sub Routines

    /// <summary>
    /// The blackout is instantiated on first use and only toggled afterwards, so repeated calls
    /// reuse one object.
    /// </summary>
    private void SetActiveGridBlackout(bool isTrue)
    {
        if (gridBlackoutRef == null)
            gridBlackoutRef = Instantiate(gridBlackout);

        gridBlackoutRef.SetActive(isTrue);
    }

    private void SetGridGuideAnim(int index)
    {
        anim.SetInteger("GuideIndex", index);
    }

    private void SetAnimIdle()
    {
        anim.Play("Idle");
    }

    public void OnPhaseOneEnd()
    {
        anim.SetBool("FingerPop", true);
    }

    /// <summary>
    /// Clears FingerPop and plays Idle before SetPhaseTwo sets FingerPop again.
    /// </summary>
    public void OnFirstCancel()
    {
        SetAnimIdle();
        anim.SetBool("FingerPop", false);
        SetPhaseTwo();
    }

    /// <summary>
    /// Shows the blackout and unlocks only the Squarrel card, then waits for that card to be
    /// pressed. OnSquarrelCardPressed removes this subscription.
    /// </summary>
    private void SetPhaseTwo()
    {
        SetActiveGridBlackout(true);

        anim.Play("Phase_2");
        anim.SetBool("FingerPop", true);
        ((C_TowerControl_Player)_controllerTowerPlayerLeft.towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).OnCardPressed += OnSquarrelCardPressed;
        ((C_TowerControl_Player)_controllerTowerPlayerLeft.towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(false);
    }

    private void OnSquarrelCardPressed(object sender, EventArgs args)
    {
        SetPhaseThree();
        _controllerTowerPlayerLeft.OnHeroPlayed += OnSquarrelPlayed;
        ((C_TowerControl_Player)_controllerTowerPlayerLeft.towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).OnCardPressed -= OnSquarrelCardPressed;
    }

    /// <summary>
    /// Runs once: it starts the AI clock, answers the player's Squarrel with a Squarrel card built
    /// by G_FormulaOne and placed on the opponent's tower with argument 2, and removes itself from
    /// OnHeroPlayed.
    /// </summary>
    private void OnSquarrelPlayed(object sender, EventArgs args)
    {
        anim.Play("Idle");
        SetActiveGridBlackout(false);
        StartCoroutine(AIGameTick());

        //Force Play Squarrel
        HeroCard tempCard = G_FormulaOne.GenerateHeroCard(1, D_AllStaticDatas.GetHeroCardInfo(HeroId.SQUARREL));
        _controllerTowerPlayerRight.PlaceHero(tempCard, 2);
        _controllerTowerPlayerLeft.OnHeroPlayed -= OnSquarrelPlayed;
    }

    private void SetPhaseThree()
    {
        anim.Play("Phase_3");
    }

    /// <summary>
    /// Overload with the EventArgs signature so it can serve as a grid event handler; it detaches
    /// itself from OnFillDone.
    /// </summary>
    private void SetPhaseThree(object sender, EventArgs args)
    {
        anim.Play("Phase_3");
        anim.Play("GridBlackout2");
        anim.SetBool("FingerPop", true);
        controllerGrid.OnFillDone -= SetPhaseThree;
    }

    /// <summary>
    /// Unlocks the Squarrel card and the five platforms locked in TutorialRoutine, and starts the
    /// opponent's tower. It then switches game time on, starts it and signals the battle start, in
    /// that order.
    /// </summary>
    private void StartGame()
    {

        controllerGrid.SetAllTileActive(true, true, true, true);
        ((C_TowerControl_Player)_controllerTowerPlayerLeft.towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(false);
        S_BattlePlatform[] tempPlatforms = controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();
        if (tempPlatforms != null)
        {
            tempPlatforms[0].SetPlatformLockedState(false);
            tempPlatforms[1].SetPlatformLockedState(false);
            tempPlatforms[2].SetPlatformLockedState(false);
            tempPlatforms[3].SetPlatformLockedState(false);
            tempPlatforms[4].SetPlatformLockedState(false);
        }

        _controllerTowerPlayerRight.StartTower();

        controllerBattle.SetGameTimeState(true);
        controllerBattle.StartGameTime();
        controllerBattle.OnBattleStarted();

    }

    #endregion

    #region Cutscene

    /// <summary>
    /// Plays two skill-ready sounds 0.8 seconds apart. Locator.AudioManager must be set when this
    /// runs.
    /// </summary>
    public IEnumerator CutsceneSFX()
    {
        Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Platypus_Skill_Ready);
        yield return new WaitForSeconds(.8f);
        Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Beluga_Skill_Ready);
    }

    #endregion

    #region AI

    /// <summary>
    /// Drives the AI with its own countdown instead of the battle clock, passing timeLeft to
    /// OnGameTimeTick once a second. The AI sees 180, 179 and so on down to 0. After 0 the value
    /// drops to -1, and the next pass resets it to 180, so the count cycles every 181 seconds. The
    /// loop ends only when this object's coroutines stop.
    /// </summary>
    public IEnumerator AIGameTick()
    {
        GameTimeInfo tempGameTime = new GameTimeInfo();
        tempGameTime.timeLeft = 180;

        while (true)
        {
            if (tempGameTime.timeLeft < 0)
                tempGameTime.timeLeft = 180;

            _towerAi.OnGameTimeTick(this, tempGameTime);
            yield return new WaitForSeconds(1f);
            tempGameTime.timeLeft -= 1;
        }
    }

    #endregion

}
