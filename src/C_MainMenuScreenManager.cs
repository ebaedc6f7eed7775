/*
 * Initializes the main menu screen's game controllers in two passes, first InitializeController on
 * each and then PostInitSetting on each. Before every controller step it advances the shared
 * loading slider by one share. After both passes it marks loading as done and, for a player with
 * no tutorial progress, spawns the tutorial UI under RootUI. During the first pass it keeps the
 * C_MainMenu controller, which receives the debug menu data in debug mode. OnScreenReady later
 * uses that stored reference to start the menu's ready routine, so that routine only runs once
 * InitializeScreen has found a C_MainMenu.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Event = Framework.Common.Event.Event;
using EventDispatcher = Framework.Common.Event.EventDispatcher;
using System.Collections;
using UnityEngine;

public class C_MainMenuScreenManager : C_ScreenManager
{
    #region Private Variables
    /// <summary>
    /// Set only in the first pass of InitializeScreen; it stays null if no controller has the exact
    /// type C_MainMenu.
    /// </summary>
    private C_MainMenu  _controllerMainMenu                         = null;
    #endregion
    
    #region Inspector Assigned
    [Header("Debug")]
    [SerializeField]    public          bool                debugMode           = false;
    /// <summary>
    /// Must be assigned whenever debugMode is on, because InitializeScreen reads its menuData
    /// without a null check.
    /// </summary>
    [SerializeField]    public          SO_MainMenuData     debugMenuData       = null;
    #endregion
    
    #region Interface
    public override IEnumerator InitializeScreen()
    {
        int                     counter             = 0;
        int                     gameControllerCount = gameControllers.Length;
        C_GameController        controller          = null;
        S_LoadingTransition     loadingTransition   = C_GameManager.Instance.loadingTransition;
        float                   loadingIncrementPerIter = -1.0f;
    
        // Calculate Increment for Loading Bar
        if (loadingTransition != null)
        {
            // Splits the slider's remaining range into two steps per controller, one for each
            // pass. For example, a max of 1 with the value at 0.2 and 4 controllers gives 0.8 / 8
            // = 0.1 per step. With zero controllers the loops never use this value.
            loadingIncrementPerIter = (loadingTransition.loadingSlider.maxValue - loadingTransition.loadingSlider.value) / (gameControllerCount * 2);
        }
    
        // Populate Controller
        counter = 0;
        while (counter < gameControllerCount)
        {
            controller = gameControllers[counter];
    
            // Check Null Controller
            if (controller != null)
            {
                // Null entries are skipped entirely, so they consume no loading steps and the
                // slider finishes short of its max.
                controller.screenManager = this;

                // Assign Respective References
                if (controller.GetType() == typeof(C_MainMenu))
                {
                    _controllerMainMenu = (C_MainMenu)controller;

                    // Set Debug Mode Menu Data
                    if (debugMode == true)
                    {
                        _controllerMainMenu.mainMenuData = debugMenuData.menuData;
                    }
                }
    
                // Update Loading
                if (loadingTransition != null)
                {
                    // Advances the slider by one increment before this controller initializes, and
                    // waits for that to finish.
                    yield return StartCoroutine(C_GameManager.Instance.FakeLoad(loadingTransition.loadingSlider.value, loadingTransition.loadingSlider.value + loadingIncrementPerIter, 1.0f));
                }
    
                // Initialize Controller
                yield return StartCoroutine(controller.InitializeController());
            }
    
            counter++;
        }
    
        // Post Initialize Controller
        counter = 0;
        // The second pass starts only after every controller has finished InitializeController, so
        // PostInitSetting can rely on all of them being set up.
        while (counter < gameControllerCount)
        {
            controller = gameControllers[counter];
    
            if (controller != null)
            {
                // Update Loading
                if (loadingTransition != null)
                {
                    yield return StartCoroutine(C_GameManager.Instance.FakeLoad(loadingTransition.loadingSlider.value, loadingTransition.loadingSlider.value + loadingIncrementPerIter, 1.0f));
                }    

                // Post Initialize Controller
                yield return StartCoroutine(controller.PostInitSetting());
            }

            counter++;
        }
        C_GameManager.Instance.IsDoneLoading = (ObscuredBool)true;

        if (C_PlayerManager.Instance.playerData.TutorialProgress == 0)
        {
            // The template is activated before cloning, so the instantiated copy starts active.
            C_GameManager.Instance.TutorialUI.SetActive(true);
            GameObject tutorialObj = Instantiate(C_GameManager.Instance.TutorialUI);
            // RootUI is refreshed only when the scene contains it; otherwise the previously stored
            // reference is used.
            if (GameObject.Find("RootUI"))
                C_GameManager.Instance.RootUI = GameObject.Find("RootUI");
            tutorialObj.transform.SetParent(C_GameManager.Instance.RootUI.transform);
            tutorialObj.transform.localScale = new Vector3(1, 1);
        }
    
        // Straight Up Load As None Controller
        if (gameControllerCount == 0 && loadingTransition != null)
        {
            yield return StartCoroutine(C_GameManager.Instance.FakeLoad(loadingTransition.loadingSlider.value, 1.0f, 1.0f));
        }
    }
    #endregion

    #region Coroutine
    private IEnumerator                 StartScreenRoutine()
    {
        if (_controllerMainMenu != null)
        {
            yield return StartCoroutine(_controllerMainMenu.MainMenuReadyRoutine());
        }
    }    
    #endregion
    #region ScreenState Overrides
    /// <summary>
    /// Runs the main menu's ready routine as a coroutine on this manager; it does nothing if
    /// InitializeScreen found no C_MainMenu.
    /// </summary>
    public override void                OnScreenReady()
    {
        StartCoroutine(StartScreenRoutine());
    }
    #endregion
}
