/*
 * Drives the opening battle tutorial as a chain of animator states, coroutines and one-shot event
 * handlers. TutorialRoutine caches the battle, grid and tower controllers, sets up a locked-down
 * board and jumps straight to the tower phase. From there each step either plays the next animator
 * state or subscribes to a game event and unsubscribes once it fires. The Squarrel card leads to a
 * cutscene, a guided match on two tiles and a slowed-time prompt. A poll of the hero's special
 * gauge then prompts its use and hands the board back; anim drives the guide and anim2 the
 * highlight overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Controller of the tutorial for the beginning of the game..
public class S_Tutorial_Zero : S_Tutorial
{
    /// <summary>
    /// Set when TutorialRoutine starts, giving static access to the running tutorial.
    /// </summary>
    public static S_Tutorial_Zero instance;
    C_Tower controllerTower;
    C_Tower controllerTowerAI;
    C_TowerControl_AI towerAi;
    C_Battle controllerBattle;
    C_Grid controllerGrid;
    C_BattleScreenManager battleScreenManager;

    /// <summary>
    /// Hero on player platform 2, the one platform PhaseSix leaves unlocked; the gauge coroutines
    /// poll its SpecialReady flag.
    /// </summary>
    S_Unit _myHeroRef;

    [Header("Tutorial Settings")]
    public TutorialTextConfig[] textConfigPerPhase;
    public TutorialTextConfig[] textConfigPerPhase2;

    [Header("References")]
    public GameObject gridBlackout;
    public Animator anim;
    public Text textCenter1;
    public Text textCenter2;
    public Text textCenter3;
    public Text textCenter4;
    public Button canceller;
    public GameObject ooglyFinger;
    public Image ooglyCursor;
    public I2.Loc.Localize generalLocInst;
    public GameObject cutsceneAnimation;

    public GameObject highlightOverlay;
    public Sprite highlight1;
    public Sprite highlight2;
    public Animator anim2;
    public RuntimeAnimatorController tutorialGuideController;

    /// <summary>
    /// Set at the end of MoreDelays; while it is false, pressing the Squarrel card advances the
    /// tutorial.
    /// </summary>
    bool isSquarellIntroDone;
    bool alreadyUsed;

    /// <summary>
    /// Blackout instance made from gridBlackout on first use and reused afterwards.
    /// </summary>
    GameObject gridBlackoutRef;
    /// <summary>
    /// Cutscene instance created in ImDone and resumed through the canceller button.
    /// </summary>
    GameObject refer;
    public override IEnumerator InitializeController()
    {
        anim = GetComponent<Animator>();

        yield break;
    }

    public override IEnumerator PostInitSetting()
    {
        yield break;
    }

    public void Start()
    {
        // Kept hidden until a phase needs it; its Animator gets the guide controller so that
        // GuideInt values pick the highlight animation.
        highlightOverlay = GameObject.FindGameObjectWithTag("TutorialOverlay");
        highlightOverlay.SetActive(false);
        anim2 = highlightOverlay.GetComponent<Animator>();
        anim2.runtimeAnimatorController = tutorialGuideController;
    }

    public override IEnumerator TutorialRoutine()
    {
        instance = this;

        // screenManager comes from the base class and must be a C_BattleScreenManager here, or the
        // cast throws.
        battleScreenManager = (C_BattleScreenManager)screenManager;

        // Cache controllers..
        controllerBattle = battleScreenManager.GetGameController<C_Battle>();
        if (controllerBattle == null) yield break;
        controllerGrid = battleScreenManager.GetGameController<C_Grid>();
        if (controllerBattle == null) yield break;

        // Index 0 is the player's tower and index 1 the AI's, as the casts to player and AI tower
        // controls show.
        controllerTower = controllerBattle.controllerTowerPlayers[0];
        controllerTowerAI = controllerBattle.controllerTowerPlayers[1];
        if (controllerBattle == null) yield break;

        controllerBattle.controllerTowerPlayers[1].battleBatteries[0].SetNormalizedBatteryValue(0.2f);

        towerAi = (C_TowerControl_AI)controllerTowerAI.towerControl;

        controllerGrid.StartGrid();
        // Every tile starts inactive; later steps switch on only the tiles the player should use.
        controllerGrid.SetAllTileActive(false, false);
        controllerBattle.controllerTowerPlayers[0].StartTower();
        // Below, the Squarrel card is locked and made undraggable until OnPhaseSixEnd releases it.
        S_BattlePlatform[] towerPlatforms = controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetDraggableState(false);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(true);

        // Goes straight to the tower phase in PhaseSix.
        SkipThrough();
    }

    #region Tutorial Phases;

    /// <summary>
    /// Summons/Enables the blackout overlay..
    /// </summary>
    void SetActiveGridBlackout(bool isTrue)
    {
        // Created lazily, so repeated calls toggle one shared instance instead of stacking
        // overlays.
        if(gridBlackoutRef == null)
        {
            gridBlackoutRef = Instantiate(gridBlackout);
        }
        gridBlackoutRef.SetActive(isTrue);
    }

    #region Phase 1; Intro ;
    public void OnPhaseOneEnd()
    {
        anim.SetBool("FingerPop", true);
    }
    #endregion;

    #region Phase 2; One-Shot ;
    public void OnPhaseTwoMid()
    {
        textConfigPerPhase[1].SetTextConfig(textCenter1, generalLocInst);
    }

    public void OnPhaseTwoEnd()
    {
        anim.SetBool("FingerPop", true);
    }
    #endregion;

    #region Phase 3; OOGLY PHASE ;
    public void OnSecondCancel()
    {
        anim.Play("Phase_3");
        anim.SetBool("FingerPop", false);

        // Restarts the grid with all tiles inactive and waits for its first fill before the next
        // phase.
        controllerGrid.StartGrid();
        controllerGrid.SetAllTileActive(false, false);
        controllerGrid.OnFirstFillEnd += OnGridFirstFillEnd;
    }

    public void OnGridFirstFillEnd(object sender, System.EventArgs args)
    {
        controllerBattle.controllerTowerPlayers[0].StartTower();

        textCenter1.rectTransform.offsetMin = new Vector2(520, textCenter1.rectTransform.offsetMin.y);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetDraggableState(false);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(true);

        textConfigPerPhase[2].SetTextConfig(textCenter1, generalLocInst);
        anim.Play("GuideOneInitPos");
        anim.Play("Phase_4");
        anim.SetInteger("GuideIndex", 1);        
        // Unsubscribes so this runs only for the first fill after OnSecondCancel.
        controllerGrid.OnFirstFillEnd -= OnGridFirstFillEnd;
    }

    public void OnPhaseFourEnd()
    {
        // Grid Setting;
    
        controllerGrid.SetTileActive(7, 1, false);
        controllerGrid.SetTileActive(7, 3, false);

        // Leaves only tiles (7,2) and (8,2) active for the guided match, with (7,1) and (7,3)
        // switched off.
        controllerGrid.SetTileActive(7, 2, true);
        controllerGrid.SetTileActive(8, 2, true);
    }

    public void SkipThrough()
    {
        // Runs PhaseSix as a coroutine because it waits half a second before playing its animator
        // state.
        StartCoroutine(PhaseSix());
    }

    public void OnPhaseFiveEnd()
    {
    }
    #endregion;

    #region Phase 4; MATCH THREE ;
    public void OnPhaseFourMid()
    {
        highlightOverlay.GetComponent<SpriteRenderer>().sprite = highlight1;
        highlightOverlay.SetActive(true);
        anim2.SetInteger("GuideInt", 1);
        // refer is assigned only in ImDone, so this needs the cutscene to have been created first.
        refer.SetActive(false);
    }

    #endregion

    #region Phase 5; TOWER PHASE ;
    public IEnumerator PhaseSix()
    {
        S_BattlePlatform[] towerPlatforms = controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();
        // Locks every listed platform except index 2, leaving that one for the Squarrel;
        // MoreDelays later reads the hero standing there.
        towerPlatforms[0].SetPlatformLockedState(true);
        towerPlatforms[1].SetPlatformLockedState(true);
        towerPlatforms[3].SetPlatformLockedState(true);
        towerPlatforms[4].SetPlatformLockedState(true);

        textCenter1.rectTransform.offsetMin = new Vector2(430, textCenter1.rectTransform.offsetMin.y);
        yield return new WaitForSeconds(0.5f);
        anim.Play("Phase_6");
    }

    public void OnPhaseSixEnd()
    {
        // Darkens the grid while the player is pointed at the Squarrel card, which is now
        // unlocked, draggable and watched for a press.
        SetActiveGridBlackout(true);

        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).OnCardPressed += OnSquarrelCardPressed;
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(false);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetDraggableState(true);
        anim.SetBool("FingerPop", true);
    }

    public void OnSquarrelCardPressed(object sender, System.EventArgs args)
    {
        // The handler removes itself, so it reacts to the first press only; after that it waits
        // for the player tower's next hero play.
        if (!isSquarellIntroDone)
        {
            anim.Play("GuideTwoInitPos");
            anim.SetBool("FingerPop", false);
            anim.SetInteger("GuideIndex", 2);
            anim.Play("Phase_7");
            Debug.Log("Squarrel pressed..");
            ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).OnCardPressed -= OnSquarrelCardPressed;
            controllerTower.OnHeroPlayed += OnSquarrelPlayed;
        } 
    }

    public void OnPhaseSevenEnd()
    {
        anim.SetBool("FingerPop", true);
    }

    public void OnSquarrelPlayed(object sender, PlayHeroInfo args)
    {
        // Starts the cutscene and unsubscribes so later hero plays do not restart it.
        StartCoroutine(ImDone());
        controllerTower.OnHeroPlayed -= OnSquarrelPlayed;
    }

    public void OnPhaseNineMid()
    {
        textConfigPerPhase[3].SetTextConfig(textCenter1, generalLocInst);
    }

    public void OnPhaseNineEnd()
    {
        anim.Play("Phase_10");
        anim.SetBool("FingerPop", false);
    }

    public void OnPhaseTenEnd()
    {
        //Grid Setting;
        controllerGrid.SetAllTileActive(true, true);

        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetDraggableState(true);
        ((C_TowerControl_Player)controllerBattle.controllerTowerPlayers[0].towerControl).GetBattleCardByHeroId(HeroId.SQUARREL).SetCardLockedState(false);
        // Hands control to the normal battle: all tiles on, the card usable, the battle started
        // and the AI tower running.
        controllerBattle.OnBattleStarted();
        controllerTowerAI.StartTower();
    }

    public void OnSecondTileSwiped(object sender, System.EventArgs args)
    {
        StartCoroutine(MoreDelays());
    }

    public void ResumeCutscene()
    {
        StartCoroutine(ResumeLeftOff());
        // Removing the listener makes the canceller resume the cutscene only once; further clicks
        // do nothing here.
        canceller.onClick.RemoveListener(ResumeCutscene);
    }

    IEnumerator ImDone()
    {
        anim.Play("Phase_Intro");
        // Spawns the cutscene at a fixed world position and lets it play for 1.2 s, then disables
        // its Animator to freeze it until the canceller button is clicked.
        refer = Instantiate(cutsceneAnimation, new Vector2(-2.1f, -1.1f), Quaternion.identity);
        refer.GetComponent<Animator>().Play("TutorialCutscene1");
        yield return new WaitForSeconds(1.2f);
        refer.GetComponent<Animator>().enabled = false;
        canceller.onClick.AddListener(ResumeCutscene);
    }

    IEnumerator ResumeLeftOff()
    {
        refer.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1.0f);

        SetActiveGridBlackout(false);
        anim.Play("GuideOneInitPos");
        anim.Play("Phase_4");

        yield return new WaitForSeconds(0.2f);
        textCenter3.fontSize = 70; textCenter4.fontSize = 70;
        textCenter3.text = I2.Loc.ScriptLocalization.Get("Tutorial/NewAsset/MatchTiles1");
        textCenter4.text = I2.Loc.ScriptLocalization.Get("Tutorial/NewAsset/MatchTiles2");
        yield return new WaitForSeconds(1.0f);
        // Limits the board to tiles (7,2) and (8,2) again and registers OnSecondTileSwiped, so
        // clearing (8,2) moves on to MoreDelays.
        controllerGrid.SetTileActive(7, 1, false);
        controllerGrid.SetTileActive(7, 3, false);

        controllerGrid.SetTileActive(7, 2, true);
        controllerGrid.SetTileActive(8, 2, true);

        controllerGrid.SetTileOnClearCallback(8, 2, OnSecondTileSwiped);
        yield break;
    }

    IEnumerator MoreDelays()
    {
        anim.Play("Phase_Cancel");
        anim2.SetInteger("GuideInt", 0);
        highlightOverlay.GetComponent<SpriteRenderer>().sprite = highlight2;
        // WaitForSeconds uses scaled time, so this wait runs at normal speed, but the 1.4 s wait
        // below, under timeScale 0.25, lasts about 5.6 real seconds.
        yield return new WaitForSeconds(0.5f);
        // Slows the game to a quarter speed while the prompt plays; it is set back to 1 before
        // this coroutine ends.
        Time.timeScale = 0.25f;

        textCenter1.fontSize = 120; textCenter2.fontSize = 120;

        textCenter1.text = I2.Loc.ScriptLocalization.Get("Tutorial/NewAsset/Destroy");
        textCenter2.text = I2.Loc.ScriptLocalization.Get("Tutorial/NewAsset/Their");
        textCenter1.rectTransform.offsetMin = new Vector2(textCenter1.rectTransform.offsetMin.x, 510);
        anim.Play("Phase_9");
        yield return new WaitForSeconds(1.4f);
        controllerGrid.SetAllTileActive(true, true);
        SetActiveGridBlackout(false);
        Time.timeScale = 1.0f;

        // Marks the Squarrel intro as finished, so OnSquarrelCardPressed ignores any later press.
        isSquarellIntroDone = true;
        S_BattlePlatform[] towerPlatforms = controllerBattle.controllerTowerPlayers[0].GetTowerPlatforms();
        highlightOverlay.SetActive(false);
        // Starts the battle clock, then hands the hero on platform 2 to the gauge watcher.
        controllerBattle.StartGameTime();
        controllerBattle.SetGameTimeState(true);
        _myHeroRef = controllerBattle.controllerTowerPlayers[0].GetTowerUnitAtPlatform(2);

        // If no unit stands on platform 2, CheckSkillGauge ends at once and the special-skill
        // prompt never appears.
        StartCoroutine(CheckSkillGauge());
        yield break;
    }

    public IEnumerator OnHeroSpecialActivate()
    {
        // Freezes the board so the only action left is tapping the hero's ready special;
        // UsedSkillGauge watches for it being spent.
        controllerGrid.SetAllTileActive(false, false);
        textCenter1.text = I2.Loc.ScriptLocalization.Get("Tutorial/NewAsset/Tap");
        textCenter1.fontStyle = FontStyle.Normal;
        anim.Play("Phase_Tap");
        highlightOverlay.SetActive(true);
        anim2.SetInteger("GuideInt", 2);
        StartCoroutine(UsedSkillGauge());
        yield break;
    }

    public IEnumerator OnHeroSpecialClicked()
    {
        // Undoes OnHeroSpecialActivate: tiles back on, overlay hidden and guide reset to 0.
        controllerGrid.SetAllTileActive(true, true);
        anim.Play("Phase_10");
        anim.SetBool("FingerPop", false);
        highlightOverlay.SetActive(false);
        anim2.SetInteger("GuideInt", 0);
        yield break;
    }
    #endregion;

    #endregion;

    #region Yielders and Other Stuff;
    IEnumerator CheckSkillGauge()
    {
        if(_myHeroRef != null)
        {
            while (!_myHeroRef.SpecialReady)
            {
                yield return null;
            }
            StartCoroutine(OnHeroSpecialActivate());
        }
        yield return null;
    }
    IEnumerator UsedSkillGauge()
    {
        if (_myHeroRef != null)
        {
            // SpecialReady turning false is taken as the special having been used.
            while (_myHeroRef.SpecialReady)
            {
                yield return null;
            }
            StartCoroutine(OnHeroSpecialClicked());
        }
        yield return null;
    }

    #endregion;

}
