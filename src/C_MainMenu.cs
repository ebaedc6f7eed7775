/*
 * Main menu controller that, during initialization, may load and set up a tutorial controller,
 * updates tutorial progress from the previous battle, and locks menu navigation for early tutorial
 * stages. InitializeController may subscribe the tutorial's StartTutorial to OnMainMenuReady.
 * PostInitSetting decides which main-menu tutorial step to show and stores it in tutorialGoTo.
 * MainMenuReadyRoutine then starts that step and raises OnMainMenuReady, so it must run after the
 * other two.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C_MainMenu : C_GameController
{
    public MainMenuData mainMenuData;

    [HideInInspector]
    public ShopPanel shopPanel;
    [HideInInspector]
    public PVPPanel pvpPanel;
    [HideInInspector]
    public MainMenuPanel mainMenuPanel;
    [HideInInspector]
    public SocialPanel socialPanel;
    [HideInInspector]
    public EventPanel eventPanel;
    [HideInInspector]
    public BottomMainMenuPanel bottomMainMenuPanel;
    [HideInInspector]
    public MainMenuHorizontalScrollSnap horizontalScrollSnap;

    public event System.EventHandler OnMainMenuReady;
    /// <summary>
    /// -1 means no main-menu tutorial step; set only by PostInitSetting.
    /// </summary>
    int tutorialGoTo;
    
    #region initial
    
    public override IEnumerator InitializeController()
    {
        if(mainMenuData != null)
        {
            if (mainMenuData.ContainsTag("tutorial"))
            {
                // The tag value must parse as an integer, or int.Parse throws and the coroutine
                // stops.
                int tutorialId = int.Parse(mainMenuData.GetTagValue("tutorial"));
                ResourceRequest req = Resources.LoadAsync<GameObject>("Tutorial/P_Controller_Tutorial");
                yield return req;
                C_Tutorial instance = Instantiate((GameObject)req.asset).GetComponent<C_Tutorial>();
                instance.InitializeTutorial(tutorialId);
                instance.transform.SetParent(screenManager.transform);
                instance.screenManager = screenManager;
                yield return StartCoroutine(instance.InitializeController());
                yield return StartCoroutine(instance.PostInitSetting());
                // The tutorial is fully initialized before StartTutorial is hooked, and it starts
                // only when MainMenuReadyRoutine raises OnMainMenuReady.
                OnMainMenuReady += instance.StartTutorial;
            }
        }
    }
    
    /// <summary>
    /// Init tutorial.
    /// should not call super cuz of useless.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator PostInitSetting()
    {
        // Fetches server time first if it has not arrived yet.
        if(!ServerTimeGetter.singleton.serverTimeReceived)
        {
            yield return StartCoroutine(ServerTimeGetter.singleton.IEnGetServerTime(null, null));
        }
        tutorialGoTo = -1;
        PrevBattleRecord lastMatch = C_GameManager.Instance.prevBattleRecord;
        bool isFromTutorial = false;
        if(lastMatch != null)
        {
            if( lastMatch.ContainsTag("tutorialEnd"))
            {
                int lastTutorialIndex = int.Parse(lastMatch.GetTagValue("tutorialEnd"));
                // Only indexes and progress up to 5 are advanced from the match tag; for example,
                // tutorialEnd 4 with progress 3 sets progress to 5.
                if(lastTutorialIndex <= 5 && C_PlayerManager.Instance.playerData.TutorialProgress <= 5)
                {
                    Debug.Log("Last match is tutorial end... update tutorial progress...");
                    C_PlayerManager.Instance.playerData.TutorialProgress = lastTutorialIndex + 1;
                    isFromTutorial = true;
                }
                // The PlayerPrefs key makes step 2 show once per device. The first time progress
                // is 5 here, the key is written and tutorialGoTo becomes 2.
                if (C_PlayerManager.Instance.playerData.TutorialProgress == 5 && !PlayerPrefs.HasKey("tutorial_mm_2"))
                {
                    PlayerPrefs.SetInt("tutorial_mm_2", 0);
                    tutorialGoTo = 2;
                }
            }
        }

        if(C_PlayerManager.Instance != null)
        {
            int tutorialIndex = (C_PlayerManager.Instance.playerData.TutorialProgress);
            // Progress 1 is advanced straight to 2 with step 1 scheduled, so the lock check below
            // sees 2 and leaves navigation unlocked.
            if (tutorialIndex == 1)
            {
                tutorialGoTo = 1;
                /// imitate as reward card acquisition.
                C_PlayerManager.Instance.playerData.TutorialProgress = tutorialIndex + 1;
                isFromTutorial = true;
            }

            // Saves only when progress was changed above.
            if (isFromTutorial)
                C_PlayerManager.Instance.SaveTutorialProgress(false);
        }
        if (shopPanel != null)
        {
            shopPanel.InitializeShopPanel();
        }
        if (pvpPanel != null)
        {
            yield return StartCoroutine(pvpPanel.InitAreas());
        }

        /// Tutorial handling
        if(C_PlayerManager.Instance.playerData.TutorialProgress < 2)
        {
            // Progress below 2 locks the deck and shop buttons and page scrolling; the else branch
            // unlocks them.
            bottomMainMenuPanel.LockDeckButton(true);
            bottomMainMenuPanel.LockShopButton(true);
            horizontalScrollSnap.DisableScrolling(true);
        }
        else
        {
            bottomMainMenuPanel.LockDeckButton(false);
            bottomMainMenuPanel.LockShopButton(false);
            horizontalScrollSnap.DisableScrolling(false);
        }
    }

    
    #endregion

    #region MainMenuReadyRoutine

    public IEnumerator MainMenuReadyRoutine ()
    {
        // Starts the scheduled main-menu step before raising the event, so it and any tutorial
        // hooked in InitializeController are both triggered.
        if(tutorialGoTo != -1)
        {
            GameLogic.Instance.StartMainMenuTutorial(tutorialGoTo);
        }
        if(OnMainMenuReady != null)
        {
            OnMainMenuReady(this, null);
        }
        yield break;
    }

    #endregion
}
