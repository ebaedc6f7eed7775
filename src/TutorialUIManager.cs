/*
 * Runs a step-by-step tutorial described by an SO_Tutorial asset loaded from Resources. Initialize
 * must come first: it raises the restore-UI event with false, listens for the next-step event,
 * adds a grey panel under RootUI, opens the tutorial panel and shows step 0. Each OnNextStep
 * broadcasts the current step's text, mascot flag, hand position, touch blocking and sibling
 * reordering as events, then advances. After the last step, Release undoes the setup and restores
 * the UI.
 */
using Framework.Common.Event;
using UnityEngine;
using UnityEngine.UI;

public class TutorialUIManager
{
    private const string SCRIPTABLE_OBJECT_PATH = "21_ScriptableObjects/Tutorial/";

    private GameObject greyPanel;

    private SO_Tutorial tutorialSO;
    private bool isEnablecustomConfiguration;
    private Tutorial[] tutorialSOValues;
    private int nextStepIndex;
    private bool isTutorialRunning;

    // screen aspect ratio
    private bool isFourRatioThreeAspectRatio;

    /// <summary>
    /// Reports the loaded asset's flag, and false once Release has cleared the asset.
    /// </summary>
    public bool IsEnableCustomConfiguration
    {
        get
        {
            if (tutorialSO)
            {
                return this.isEnablecustomConfiguration;
            }

            return false;
        }
    }

    public bool IsTutorialRunning
    {
        get
        {
            return isTutorialRunning;
        }
    }

    private void AddListener()
    {
        EventDispatcher.AddListener("TutorialEvent.OnNextStep", OnNextStep);
    }

    private void RemoveListener()
    {
        EventDispatcher.RemoveListener("TutorialEvent.OnNextStep", OnNextStep);
    }

    public void Initialize(string scriptableObjectName)
    {
        isTutorialRunning = true;
        EventDispatcher.TriggerEvent<bool>("TutorialEvent.OnRestoreUiState", false);

        this.AddListener();

        GameObject greyPanelPrefab = Resources.Load<GameObject>("UI/GreyPanel");
        Transform parent = GameObject.Find("RootUI").transform;
        this.greyPanel = Object.Instantiate(greyPanelPrefab, parent, false);
        this.greyPanel.name = greyPanelPrefab.name;

        tutorialSO = Resources.Load<SO_Tutorial>(SCRIPTABLE_OBJECT_PATH + scriptableObjectName);
        isEnablecustomConfiguration = tutorialSO.customConfiguration;
        tutorialSOValues = tutorialSO.values;

        Locator.UIManager.OpenPanel<TutorialPanel>();

        EventDispatcher.TriggerEvent("TutorialEvent.OnRefreshS_ChestSlotData");

        if (tutorialSO.customConfiguration)
        {
            EventDispatcher.TriggerEvent("TutorialEvent.OnCustomConfiguration");
        }

        // Width over height, so 1024x768 gives 1.333, inside the [1.3, 1.55) band treated as 4:3.
        // 1920x1080 gives 1.78, which passes neither inner test and leaves the flag as it was
        // (false on a new instance).
        float screenAspectRatio = (float)Screen.width / Screen.height;
        if (1.3 <= screenAspectRatio) { if (screenAspectRatio < 1.55) { isFourRatioThreeAspectRatio = true; } }
        else { isFourRatioThreeAspectRatio = false; }

        // Shows the first step at once; later steps come from the TutorialEvent.OnNextStep event.
        this.OnNextStep();
    }

    public void OnNextStep()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Tutorial Next Step " + nextStepIndex);
        }

        // nextStepIndex indexes the asset's steps, so values needs at least one entry.
        EventDispatcher.TriggerEvent<string>("TutorialEvent.OnUpdateDescription", tutorialSOValues[nextStepIndex].localizeTerm);
        EventDispatcher.TriggerEvent<bool>("TutorialEvent.OnIsDisplayOggly", tutorialSOValues[nextStepIndex].displayOggly);

        if (!isFourRatioThreeAspectRatio) {
            EventDispatcher.TriggerEvent<Vector2>("TutorialEvent.OnChangeHandPosition", tutorialSOValues[nextStepIndex].handPosition);
        } else {
            EventDispatcher.TriggerEvent<Vector2>("TutorialEvent.OnChangeHandPosition", tutorialSOValues[nextStepIndex].fourRatioThreeAspectRatioHandPosition);
        }

        // globalTouch true means touches are not blocked for this step.
        if (tutorialSOValues[nextStepIndex].globalTouch)
        {
            EventDispatcher.TriggerEvent<bool>("TutorialEvent.OnBlockGlobalTouch", false);
        }
        else
        {
            EventDispatcher.TriggerEvent<bool>("TutorialEvent.OnBlockGlobalTouch", true);

        }

        string[] siblingPath = tutorialSOValues[nextStepIndex].siblingPath;
        for (int i = 0, length = siblingPath.Length; i < length; i++)
        {
            EventDispatcher.TriggerEvent<string>("TutorialEvent.OnSetAsLastSibling", tutorialSOValues[nextStepIndex].siblingPath[i]);
        }

        // With TutorialProgress at 2, reaching step 4 grants 18 gems and refreshes the main menu
        // if a refresh handler is set.
        if (C_PlayerManager.Instance.playerData.TutorialProgress == 2)
        {
            switch (nextStepIndex)
            {
                case 4:
                    C_PlayerManager.Instance.playerData.PlayerGems += 18;
                    if (MainMenuPanel.RefreshPlayerUI != null)
                    {
                        MainMenuPanel.RefreshPlayerUI(false);
                    }
                    break;
            }
        }

        // Advance or finish: with 5 steps, showing index 4 fails 4 < 4, so the index resets to 0
        // and Release ends the tutorial.
        if (nextStepIndex < tutorialSOValues.Length - 1)
        {
            nextStepIndex += 1;
        }
        else
        {
            nextStepIndex = 0;
            Release();
        }
    }

    /// <summary>
    /// Undoes Initialize: stops listening, destroys the grey panel, closes the tutorial panel and
    /// raises the restore-UI event with true.
    /// </summary>
    public void Release()
    {
        isTutorialRunning = false;
        tutorialSO = null;
        RemoveListener();

        Object.Destroy(this.greyPanel);
        Locator.UIManager.ClosePanel<TutorialPanel>();

        EventDispatcher.TriggerEvent<bool>("TutorialEvent.OnRestoreUiState", true);
    }
}
