/*
 * Scripts a guided opening of a battle in which each step is triggered by a grid event. The
 * player's battery starts full and the AI's at 0.8, core regen is off on both sides, and the
 * player's five platforms and five hero cards are locked. After the first fill the player's tower
 * starts and the player is guided to clear tile (5,2). After the next fill only tile (6,3) is
 * enabled until a lightning crystal fires, and after the fill that follows everything is unlocked,
 * the AI tower starts and game time begins. Each handler unsubscribes itself so it runs once, and
 * the same highlight overlay and its animator are reused for both guided steps.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class S_Tutorial_Four : S_Tutorial
{
    
    /// <summary>
    /// Tower at index 0 of controllerTowerPlayers, the player's side; it is started as soon as the
    /// grid first finishes filling.
    /// </summary>
    C_Tower _controllerTowerPlayerLeft;
    /// <summary>
    /// Tower at index 1, the AI's side; it is started only in StartGame, after the guided steps.
    /// </summary>
    C_Tower _controllerTowerPlayerRight;
    C_Battle controllerBattle;
    C_Grid controllerGrid;
    C_BattleScreenManager battleScreenManager;
    /// <summary>
    /// Cached so StartGame unlocks the same five platforms that TutorialRoutine locked.
    /// </summary>
    S_BattlePlatform[] towerPlatforms;
    /// <summary>
    /// AI control of the right tower, fed by AIGameTick.
    /// </summary>
    C_TowerControl_AI _towerAi;

    public TutorialTextConfig[] textConfigPerPhase;

    [Header("References")]
    public Animator anim;
    public Button canceller;
    public GameObject ooglyFinger;
    public GameObject matchText;
    public GameObject getText;
    public GameObject highlightOverlay;
    /// <summary>
    /// Overlay sprite during the first guided step, when tiles (5,2) and (6,2) are enabled.
    /// </summary>
    public Sprite highlight1;
    /// <summary>
    /// Overlay sprite during the second guided step, when only tile (6,3) is enabled.
    /// </summary>
    public Sprite highlight2;
    /// <summary>
    /// Animator of the overlay, fetched in Start; its GuideInt parameter is 1 or 2 during the
    /// guided steps and 0 between them.
    /// </summary>
    public Animator anim2;
    public RuntimeAnimatorController tutorialGuideController;

    [Header("Tutorial Settings")]
    public HeroId aiHero = HeroId.SQUARREL;
    public int aiHeroLevel = 1;

    public override IEnumerator InitializeController()
    {
        // Replaces any Inspector-assigned animator with the one on this object.
        anim = GetComponent<Animator>();
        yield break;
    }

    public override IEnumerator PostInitSetting()
    {
        yield break;
    }

    public void Start()
    {
        // Looks up the overlay by tag, hides it until the first guided step and gives its animator
        // the tutorial controller; FindGameObjectWithTag returns null when nothing has the tag, so
        // the scene needs a tagged overlay.
        highlightOverlay = GameObject.FindGameObjectWithTag("TutorialOverlay");
        highlightOverlay.SetActive(false);
        anim2 = highlightOverlay.GetComponent<Animator>();
        anim2.runtimeAnimatorController = tutorialGuideController;
    }
    
    /// <summary>
    /// Only sets up the locked starting state and ends; the rest of the tutorial runs from grid
    /// event handlers.
    /// </summary>
    public override IEnumerator TutorialRoutine()
    {
        // The cast throws InvalidCastException unless screenManager is a C_BattleScreenManager.
        battleScreenManager = (C_BattleScreenManager)screenManager;

        controllerBattle = battleScreenManager.GetGameController<C_Battle>();
        if (controllerBattle == null)
        {
            yield break;
        }

        controllerGrid = battleScreenManager.GetGameController<C_Grid>();

        if (controllerBattle == null)
        {
            yield break;
        }

        // Needs at least two tower controllers: index 0 is the player, index 1 the AI.
        _controllerTowerPlayerLeft = controllerBattle.controllerTowerPlayers[0];
        _controllerTowerPlayerRight = controllerBattle.controllerTowerPlayers[1];

        if (controllerBattle == null)
        {
            yield break;
        }

        // The cast requires the right tower to be AI-controlled.
        _towerAi = (C_TowerControl_AI)_controllerTowerPlayerRight.towerControl;

        // Normalized values: the player's first battery is full (1) and the AI's is at 0.8.
        _controllerTowerPlayerLeft.battleBatteries[0].SetNormalizedBatteryValue(1);
        _controllerTowerPlayerRight.battleBatteries[0].SetNormalizedBatteryValue(0.8f);

        // StartGame does not turn regen back on, so it stays off for the whole battle.
        controllerBattle.controllerTowerPlayers[0].MainCoreRegenActive = false;
        controllerBattle.controllerTowerPlayers[1].MainCoreRegenActive = false;

        // Handlers are attached only after the grid is started and its tiles turned off;
        // OnGridFirstFillEnd then drives the first guided step.
        controllerGrid.StartGrid();
        controllerGrid.SetAllTileActive(false, true, false, true);
        controllerGrid.OnFirstFillEnd += OnGridFirstFillEnd;

        // All five indices are locked, so GetTowerPlatforms must return at least five entries.
        towerPlatforms = controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();
        towerPlatforms[0].SetPlatformLockedState(true);
        towerPlatforms[1].SetPlatformLockedState(true);
        towerPlatforms[2].SetPlatformLockedState(true);
        towerPlatforms[3].SetPlatformLockedState(true);
        towerPlatforms[4].SetPlatformLockedState(true);


        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(true);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.COMBATWOMBAT).SetCardLockedState(true);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.HAPPYHORSIE).SetCardLockedState(true);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.PLATYPUSREX).SetCardLockedState(true);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SONICBELUGA).SetCardLockedState(true);
    }
       
    /// <summary>
    /// Runs once after the first fill: starts the player's tower, detaches itself so later fills do
    /// not repeat this, and goes straight into the first guided step.
    /// </summary>
    public void OnGridFirstFillEnd(object sender, System.EventArgs args)
    {
        _controllerTowerPlayerLeft.StartTower();
        controllerGrid.OnFirstFillEnd -= OnGridFirstFillEnd;
        OnFirstCancel();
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
    /// Called directly from OnGridFirstFillEnd; RemoveListener does nothing when this method was
    /// never added to canceller.onClick.
    /// </summary>
    public void OnFirstCancel()
    {
        SetAnimIdle();
        SetPhaseTwo();
        canceller.onClick.RemoveListener(OnFirstCancel);
    }

    /// <summary>
    /// Shows the overlay with highlight1, enables tiles (5,2) and (6,2) so they can be swapped, and
    /// registers OnFirstTileSwiped for when tile (5,2) clears.
    /// </summary>
    private void SetPhaseTwo()
    {
        // The overlay needs a SpriteRenderer; the sprite is changed while the overlay is still
        // hidden.
        highlightOverlay.GetComponent<SpriteRenderer>().sprite = highlight1; 
        
        highlightOverlay.SetActive(true);

        anim.Play("MatchTextPhaseIn");
        anim2.SetInteger("GuideInt", 1);

        controllerGrid.SetTileActive(5, 2, true, true);
        controllerGrid.SetTileActive(6, 2, true, true);
        controllerGrid.SetTileOnClearCallback(5, 2, OnFirstTileSwiped);
    }

    /// <summary>
    /// Hides the guide and waits for the grid's next OnFillDone, so the second step starts only
    /// after the board has refilled.
    /// </summary>
    public void OnFirstTileSwiped(object sender, System.EventArgs args)
    {
        Debug.Log("First tile swiped cleared...");

        highlightOverlay.SetActive(false);
        anim2.SetInteger("GuideInt", 0);

        controllerGrid.OnFillDone += SetPhaseThree;
    }

    /// <summary>
    /// Turns tiles off and enables only (6,3); the step ends on a lightning crystal, and detaching
    /// from OnFillDone stops later refills from running it again.
    /// </summary>
    void SetPhaseThree(object sender, System.EventArgs args)
    {
        anim.Play("Phase_3");

        highlightOverlay.GetComponent<SpriteRenderer>().sprite = highlight2;

        highlightOverlay.SetActive(true);

        anim2.SetInteger("GuideInt", 2);

        controllerGrid.SetAllTileActive(false, true, null, null);
        controllerGrid.SetTileActive(6, 3, true, false);
        controllerGrid.OnLightningCrystalActivated += OnSecondTileSwiped;
        controllerGrid.OnFillDone -= SetPhaseThree;
    }

    /// <summary>
    /// Play("Idle") is followed at once by Play("GetTextPhaseOut"), which takes over the state;
    /// StartGame is queued for the next completed fill.
    /// </summary>
    void OnSecondTileSwiped (object sender, System.EventArgs args)
    {
        SetAnimIdle();
        anim.Play("GetTextPhaseOut");
        highlightOverlay.SetActive(false);
        anim2.SetInteger("GuideInt", 0);

        controllerGrid.OnFillDone += StartGame;
        controllerGrid.OnLightningCrystalActivated -= OnSecondTileSwiped;
    }

    /// <summary>
    /// Detaches first so only one fill triggers it, then undoes every tutorial lock: all tiles
    /// active, the five platforms unlocked, the five hero cards unlocked and made draggable. After
    /// that it starts the AI tower and switches on and starts game time.
    /// </summary>
    void StartGame(object sender, System.EventArgs args)
    {
        controllerGrid.OnFillDone -= StartGame;
        
        controllerGrid.SetAllTileActive(true, true, true, true);

        // towerPlatforms is set only in TutorialRoutine, so it is null if that routine returned
        // before locking the platforms.
        if (towerPlatforms != null)
        {
            towerPlatforms[0].SetPlatformLockedState(false);
            towerPlatforms[1].SetPlatformLockedState(false);
            towerPlatforms[2].SetPlatformLockedState(false);
            towerPlatforms[3].SetPlatformLockedState(false);
            towerPlatforms[4].SetPlatformLockedState(false);
        }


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

        // The AI side begins only here, while the player's tower has been running since the first
        // fill.
        _controllerTowerPlayerRight.StartTower();

        controllerBattle.SetGameTimeState(true);
        controllerBattle.StartGameTime();
        controllerBattle.OnBattleStarted();
    }

    /// <summary>
    /// Feeds _towerAi a looping countdown once a second: timeLeft starts at 180 and drops by 1
    /// after each wait, so ticks see 180, 179 … 0; the next value, -1, is reset to 180. It never
    /// ends on its own and runs until the coroutine is stopped.
    /// </summary>
    public IEnumerator AIGameTick()
    {
        GameTimeInfo tempGameTime = new GameTimeInfo();
        tempGameTime.timeLeft = 180f;

        while (true)
        {
            if (tempGameTime.timeLeft < 0)
            {
                tempGameTime.timeLeft = 180;
            }

            _towerAi.OnGameTimeTick(this, tempGameTime);

            yield return new WaitForSeconds(1);

            tempGameTime.timeLeft -= 1;
        }
    }
}
