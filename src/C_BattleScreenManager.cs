/*
 * Drives the battle screen's startup. It picks a board, either the live one from the game manager
 * or a debug asset, and runs every non-null game controller through two coroutine passes:
 * InitializeController, then PostInitSetting. Before each step it moves the loading slider forward
 * by an equal share. A controller whose tag maps to an inactive system setting is skipped in both
 * passes. The battle controller found in the first pass is kept, and once the screen is ready its
 * ready routine runs after the music stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class C_BattleScreenManager : C_ScreenManager
{
    /// <summary>
    /// Board chosen in InitializeScreen; it is handed to the battle controller and queried for each
    /// controller's system setting.
    /// </summary>
    private BattleBoard _boardData;
    private Dictionary<HeroId, GameObject> _unitPrefabDict = new Dictionary<HeroId, GameObject>();
    private Dictionary<HeroId, GameObject> _unitCardDict = new Dictionary<HeroId, GameObject>();
    /// <summary>
    /// Set only when a controller's exact type is C_Battle and its system is not inactive;
    /// otherwise it stays null and StartScreenRoutine skips the ready routine.
    /// </summary>
    private C_Battle _controllerBattle;

    [Header("Debug")]
    public bool debugMode = false;
    public bool showPreBattleAnim = false;
    public int debugFrameRate;
    public SO_BattleBoardData debugBoard;

    public override IEnumerator InitializeScreen()
    {
        // -1 lets Unity use the platform's default frame rate while loading; debug mode replaces
        // it with debugFrameRate at the end.
        Application.targetFrameRate = -1;
        
        int counter = 0;
        int gameControllerCount = gameControllers.Length;
        C_GameController controller = null;

        S_LoadingTransition loadingTransition = C_GameManager.Instance.loadingTransition;
        float loadingIncrementPerIter = -1f;

        // Add *2 because there will be initialize and postinit function
        if (loadingTransition != null)
        {
            // Splits what is left of the slider over both passes, e.g. value 0.4, max 1 and 3
            // controllers give (1 - 0.4) / 6 = 0.1 per step; with zero controllers the step goes
            // unused and the fallback below fills the bar instead.
            loadingIncrementPerIter = 
                (loadingTransition.loadingSlider.maxValue - loadingTransition.loadingSlider.value) / (gameControllerCount * 2);
        }

        SystemSetting inst = null;

        if (!debugMode)
        {
            _boardData = C_GameManager.Instance.battleBoard;
        }
        else
        {
            _boardData = debugBoard.boardData;
        }

        // Initialize all controllers
        for (counter = 0; counter < gameControllerCount; counter++)
        {
            controller = gameControllers[counter];
            if (controller != null)
            {
                controller.screenManager = this;
                
                // Check whether loading transition exists
                if (loadingTransition != null)
                {
                    yield return StartCoroutine(
                        C_GameManager.Instance.FakeLoad(loadingTransition.loadingSlider.value, 
                        loadingTransition.loadingSlider.value + loadingIncrementPerIter, 
                        1f));
                }

                // The slider has already advanced at this point, so skipped controllers still use
                // up their share of the progress.
                inst = _boardData.GetSystemSetting(controller.tag);
                if (inst != null && !inst.systemActive) {
                    continue;
                }

                // This is an exact type match, so a subclass of C_Battle is not picked up here.
                if (controller.GetType() == typeof(C_Battle)) {
                    _controllerBattle = (C_Battle) controller;
                    _controllerBattle.battleBoardData = _boardData;
                }
                
                // Run initialization
                yield return StartCoroutine(controller.InitializeController());
            }
        }
        
        // Initialize all controllers
        for (counter = 0; counter < gameControllerCount; counter++)
        {
            controller = gameControllers[counter];
            if (controller != null)
            {
                // Check whether loading transition exists
                if (loadingTransition != null)
                {
                    yield return StartCoroutine(
                        C_GameManager.Instance.FakeLoad(loadingTransition.loadingSlider.value, 
                        loadingTransition.loadingSlider.value + loadingIncrementPerIter, 
                        1f));
                }

                inst = _boardData.GetSystemSetting(controller.tag);
                if (inst != null && !inst.systemActive) {
                    continue;
                }
                
                yield return StartCoroutine(controller.PostInitSetting());
            }
        }
        
        if (gameControllerCount == 0 && loadingTransition != null)
        {
            yield return StartCoroutine(
            C_GameManager.Instance.FakeLoad(loadingTransition.loadingSlider.value, 
                1f, 
                1f));
        }

        if (debugMode)
        {
            Application.targetFrameRate = debugFrameRate;
        }
    }

    private IEnumerator StartScreenRoutine()
    {
        // Turn off the music
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.StopMusic();
        }

        if (_controllerBattle != null) {
            yield return StartCoroutine(_controllerBattle.BattleReadyRoutine());
        }
    }

    public override void OnScreenReady()
    {
        StartCoroutine(StartScreenRoutine());
    }
}
