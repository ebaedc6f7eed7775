/*
 * Scripts a Jolly Bomb tutorial. The player's consumable list is given a single bomb, both sides'
 * batteries are made immune, core regen is off and the player's five platforms are locked while a
 * cutscene plays. Public phase callbacks pause the cutscene until a click and run the
 * consumable-selection pre-battle routine. Pressing ready starts the grid and places a one-health
 * AI hero. A coroutine waits until that hero is gone, then StartGame lifts the locks, sets every
 * consumable amount to 0, starts both towers and starts game time.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

// References: game-objects in the tutorial scene
// - anim:                  Animator for tutorial scene objects
// - canceller:             capture the clickable area
// - consSelection:         consumable card button
// - textCenter:            text at the center
// - aiText:                Ai text bubble
// - generalLocInst:        For multilingual text config
// - aiLocInst:             For multilingual text config
// - cutscenePrefab:        cutscene animator

// Tutorial Settings:
// - TutorialTextConfig[]:  Tutorial text specs
// - Bomb instructional:    1 bombs for instructional; 

public class S_Tutorial_Six : S_Tutorial
{
    /// <summary>
    /// Found in OnPhaseZeroEnd among the battle's pre-battle routines; OnPhaseOneEnd,
    /// OnConsCardClicked, OnPhaseTwoEnd and OnReady all dereference it.
    /// </summary>
    C_ConsumableSelection controllerConsumableSelection;
    C_Tower controllerTowerPlayerLeft;
    C_Tower controllerTowerPlayerRight;
    C_Battle controllerBattle;
    C_Grid controllerGrid;
    C_BattleScreenManager battleScreenManager;
    S_ConCard_JollyBomb _jollyBombCard;
    /// <summary>
    /// Placed in SetPhaseThreeMid; IsAiHeroDestroyed polls until this compares equal to null, which
    /// a destroyed Unity object does.
    /// </summary>
    S_Unit _firstAiHero;
    C_TowerControl_AI _towerAi;
    /// <summary>
    /// Created in TutorialRoutine and destroyed in OnPhaseZeroEnd.
    /// </summary>
    GameObject cutsceneObj;

    [Header("References")]
    public Animator anim;
    public Button canceller;
    public Button consSelection;
    public Text textCenter;
    public Text aiText;
    public GameObject ooglyFinger;
    public Localize generalLocInst;
    public Localize aiLocInst;
    public GameObject cutscenePrefab;

    [Header("Tutorial Settings")]
    public TutorialTextConfig[] textConfigPerPhase;
    /// <summary>
    /// Hero used to build the one-health target on the AI side in SetPhaseThreeMid.
    /// </summary>
    public HeroId _aiHero = HeroId.HAPPYHORSIE;

    public override IEnumerator InitializeController()
    {
        anim = GetComponent<Animator>();

        // Keeps a reference to the player's (index 0) consumable list so StartGame can later set
        // its amounts to 0.
        consList = ((C_BattleScreenManager)screenManager).GetGameController<C_Battle>().battleBoardData.players[0].consumableInfos;

        // If the list has entries, only the first is set to 1, whatever its type; an empty list
        // gets tutorialCons added.
        if (consList.Count > 0)
        {
            consList[0].consumableAmount = 1;
        }
        else
        {
            consList.Add(tutorialCons);
        }

        yield break;
    }

    public override IEnumerator PostInitSetting()
    {
        yield break;
    }

    /// <summary>
    /// Added only when the player has no consumables; built with JOLLY_BOMB and 1.
    /// </summary>
    ConsumablesInfo tutorialCons = new ConsumablesInfo(ConsumableType.JOLLY_BOMB, 1, false);

    List<ConsumablesInfo> consList;

    public override IEnumerator TutorialRoutine()
    {
        Debug.Log("tutorial routine");
        battleScreenManager = (C_BattleScreenManager)screenManager;

        controllerBattle = battleScreenManager.GetGameController<C_Battle>();
        if (controllerBattle == null)
        {
            yield break;
        }

        controllerGrid = battleScreenManager.GetGameController<C_Grid>();

        if (controllerGrid == null)
        {
            yield break;
        }

        controllerTowerPlayerLeft = controllerBattle.controllerTowerPlayers[0];
        controllerTowerPlayerRight = controllerBattle.controllerTowerPlayers[1];

        // Player battery full (1), AI battery at 0.4 of its range.
        controllerTowerPlayerLeft.battleBatteries[0].SetNormalizedBatteryValue(1f);
        controllerTowerPlayerRight.battleBatteries[0].SetNormalizedBatteryValue(0.4f);
        

        if (controllerTowerPlayerLeft == null || controllerTowerPlayerRight == null)
        {
            yield break;
        }

        _towerAi = (C_TowerControl_AI)controllerTowerPlayerRight.towerControl;

        // Both sides' batteries stay immune until StartGame clears it.
        SetImmuneBatteries(true);

        controllerTowerPlayerLeft.MainCoreRegenActive = false;
        controllerTowerPlayerRight.MainCoreRegenActive = false;

        S_BattlePlatform[] towerPlatforms = controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();
        towerPlatforms[0].SetPlatformLockedState(true);
        towerPlatforms[1].SetPlatformLockedState(true);
        towerPlatforms[2].SetPlatformLockedState(true);
        towerPlatforms[3].SetPlatformLockedState(true);
        towerPlatforms[4].SetPlatformLockedState(true);

        // Phase_0 plays alongside the cutscene instance and its two sounds; this routine then ends
        // and the phase callbacks take over.
        anim.Play("Phase_0");
        cutsceneObj = Instantiate(cutscenePrefab);
        StartCoroutine(CutsceneSFX());

        yield break;
    }

    private void SetAnimIdle()
    {
        anim.Play("Idle");
    }

    private void SetGridGuideAnim(int index)
    {
        anim.SetInteger("GuideIndex", index);
    }

    public void OnControllerConsumableSelectionInitDone(object sender, System.EventArgs args)
    {
    }

    /// <summary>
    /// Freezes both the tutorial animator and the cutscene's animator until canceller is clicked;
    /// the cutscene object must have an Animator.
    /// </summary>
    public void OnPhaseZeroMid()
    {
        anim.enabled = false;
        cutsceneObj.GetComponent<Animator>().enabled = false;
        canceller.onClick.AddListener(ResumeCutscene);
    }

    /// <summary>
    /// Removes itself from the click event, so the pause is lifted by one click only.
    /// </summary>
    private void ResumeCutscene()
    {
        anim.enabled = true;
        cutsceneObj.GetComponent<Animator>().enabled = true;
        canceller.onClick.RemoveListener(ResumeCutscene);
    }


    /// <summary>
    /// Runs the consumable-selection pre-battle routine here, after hooking its start and
    /// selection-end events. The match uses the exact type, so a subclass of C_ConsumableSelection
    /// is not picked up. It then shows Phase_1 with the finger pointer and waits for the consumable
    /// card button.
    /// </summary>
    public void OnPhaseZeroEnd()
    {
        Destroy(cutsceneObj);

        foreach (PreBattleRoutine routine in controllerBattle.preBattleRoutines)
        {
            if (routine.controller.GetType() == typeof(C_ConsumableSelection))
            {

                controllerConsumableSelection = (C_ConsumableSelection)routine.controller;
                controllerConsumableSelection.OnControllerStartDone += OnControllerConsumableSelectionInitDone;
                controllerConsumableSelection.OnControllerSelectionEnd += OnConsumableSelectionEnd;

                StartCoroutine(routine.routine);
            }
        }

        anim.Play("Phase_1");
        anim.SetBool("FingerPop", true);

        consSelection.onClick.AddListener(OnConsCardClicked);
    }

    /// <summary>
    /// Detaches OnReady so later ready presses do not rerun the grid and hero setup.
    /// </summary>
    public void OnPhaseOneEnd()
    {
        controllerConsumableSelection.OnReadyButton -= OnReady;
    }

    /// <summary>
    /// Selects entry 0 in the consumable selection, then advances to Phase_2.
    /// </summary>
    public void OnConsCardClicked()
    {
        controllerConsumableSelection.consumableSelection.SetCurrentTo(0);
        anim.Play("Phase_2");
    }

    public void OnPhaseTwoMid()
    {
    }

    /// <summary>
    /// OnReady is attached only once Phase_2 ends, so pressing ready earlier does not advance the
    /// tutorial.
    /// </summary>
    public void OnPhaseTwoEnd()
    {
        controllerConsumableSelection.OnReadyButton += OnReady;
    }

    /// <summary>
    /// Marks the selected card as the tutorial bomb and hides the finger, then runs the grid and
    /// AI-hero setup and sets GuideIndex to 1.
    /// </summary>
    public void OnReady(object sender, System.EventArgs args)
    {
        _jollyBombCard = (S_ConCard_JollyBomb)controllerConsumableSelection.consumableCard;
        _jollyBombCard.SetIsTutorial(true);
        SetAnimIdle();
        anim.SetBool("FingerPop", false);
        SetPhaseThreeMid();
        OnPhaseThreeEnd();
    }

    /// <summary>
    /// Same card setup as OnReady, but plays Phase_3 instead of starting the grid and hero.
    /// </summary>
    public void SetPhaseThree(object sender, System.EventArgs args)
    {
        _jollyBombCard = (S_ConCard_JollyBomb)controllerConsumableSelection.consumableCard;
        _jollyBombCard.SetIsTutorial(true);
        SetAnimIdle();
        anim.SetBool("FingerPop", false);
        anim.Play("Phase_3");
    }

    /// <summary>
    /// textConfigPerPhase needs at least four entries. The hero card is generated with 1 and its
    /// health forced to 1, then placed at position 2 on the AI tower, and a coroutine starts to
    /// wait for its destruction.
    /// </summary>
    public void SetPhaseThreeMid()
    {
        controllerGrid.StartGrid();
        controllerGrid.OnFirstFillEnd += DeactivateTiles;
        textConfigPerPhase[3].SetTextConfig(textCenter, generalLocInst);

        HeroCard card = G_FormulaOne.GenerateHeroCard(1, D_AllStaticDatas.GetHeroCardInfo(_aiHero));
        card.stats.health = 1;
        _firstAiHero = controllerTowerPlayerRight.PlaceHero(card, 2);

        StartCoroutine(IsAiHeroDestroyed());

        textConfigPerPhase[2].SetTextConfig(aiText, aiLocInst);
    }

    private void OnPhaseThreeEnd()
    {
        SetGridGuideAnim(1);
    }

    /// <summary>
    /// Turns every tile off after the first fill; StartGame turns them back on.
    /// </summary>
    private void DeactivateTiles(object sender, System.EventArgs args)
    {
        controllerGrid.SetAllTileActive(false, true, null, null);
    }

    /// <summary>
    /// Ends the tutorial restrictions: starts both towers, removes battery immunity, re-enables
    /// tiles and the five platforms, sets every amount in consList to 0 and tells the bomb card to
    /// refresh, then starts game time.
    /// </summary>
    private void StartGame()
    {
        controllerTowerPlayerLeft.StartTower();
        controllerTowerPlayerRight.StartTower();

        SetImmuneBatteries(false);

        controllerGrid.SetAllTileActive(true, true, null, null);

        S_BattlePlatform[] towerPlatforms = controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();
        towerPlatforms[0].SetPlatformLockedState(false);
        towerPlatforms[1].SetPlatformLockedState(false);
        towerPlatforms[2].SetPlatformLockedState(false);
        towerPlatforms[3].SetPlatformLockedState(false);
        towerPlatforms[4].SetPlatformLockedState(false);

        foreach( ConsumablesInfo cons in consList)
        {
            cons.consumableAmount = 0;
        }

        _jollyBombCard.OnConsumableAmountChanged();

        controllerBattle.SetGameTimeState(true);
        controllerBattle.StartGameTime();
    }

    private void SetImmuneBatteries(bool isTrue)
    {
        foreach (S_BattleBattery thisBattery in controllerTowerPlayerLeft.GetTowerBatteries())
        {
            thisBattery.immune = isTrue;
        }

        foreach (S_BattleBattery thisBattery in controllerTowerPlayerRight.GetTowerBatteries())
        {
            thisBattery.immune = isTrue;
        }
    }

    /// <summary>
    /// Every frame while the hero exists, its invulnerability shield is switched off; once the
    /// reference is null, phase four begins.
    /// </summary>
    private IEnumerator IsAiHeroDestroyed()
    {
        while(_firstAiHero != null)
        {
            _firstAiHero.ActivateInvulShield(false);
            yield return null;
        }

        SetPhaseFour();
    }

    /// <summary>
    /// Runs StartGame and signals the battle start, then sets tutorialOnUse on the current bomb
    /// card so that using it sets _doTutorialCooldown.
    /// </summary>
    private void SetPhaseFour()
    {
        anim.Play("Phase_4");
        SetGridGuideAnim(0);
        StartGame();

        controllerBattle.OnBattleStarted();

        _jollyBombCard = (S_ConCard_JollyBomb) controllerConsumableSelection.consumableCard;

        _jollyBombCard.tutorialOnUse = () => 
        {
            _jollyBombCard._doTutorialCooldown = true;
        };
    }

    /// <summary>
    /// Readies the bomb card when selection ends; _jollyBombCard must already be assigned by
    /// OnReady or SetPhaseThree.
    /// </summary>
    private void OnConsumableSelectionEnd(object sender, System.EventArgs args)
    {
        _jollyBombCard.SetCardReady();
    }

    /// <summary>
    /// Plays two skill-ready sounds one second apart during the cutscene.
    /// </summary>
    public IEnumerator CutsceneSFX()
    {
        Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Horsie_Skill_Ready);
        yield return new WaitForSeconds(1);
        Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Wombat_Skill_Ready);
    }

    /// <summary>
    /// Passes the AI a looping countdown each second: 180 down to 0, then back to 180 once it drops
    /// below 0.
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
