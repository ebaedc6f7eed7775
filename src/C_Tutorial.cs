/*
 * Loads one tutorial prefab picked by an id, parents it under this controller and runs its init
 * steps, then starts its tutorial routine when asked. InitializeTutorial must run before
 * InitializeController, because the id chooses the prefab. StartTutorial later runs
 * TutorialRoutine, which starts the loaded S_Tutorial's routine and the battle music.
 * TutorialTextConfig is a separate serializable block that pushes a phrase, a font size and a
 * localization term onto a UI Text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class TutorialTextConfig
{
    [TextArea]
    public string phrase;
    public string locPhraseTerm;
    public int fontSize;

    /// <summary>
    /// Writes the raw phrase and size into the Text first, then passes the Localize component and
    /// locPhraseTerm to C_LocalizationManager.instance.
    /// </summary>
    public void SetTextConfig(Text textInst, I2.Loc.Localize locInst)
    {
        textInst.text = phrase;
        textInst.fontSize = fontSize;

        C_LocalizationManager.instance.SetLocalizationTerm(locInst, locPhraseTerm);
    }
}

public class C_Tutorial : C_GameController
{
    int _tutorialId;
    S_Tutorial tutorialInstance;

    public void InitializeTutorial(int tutorialId)
    {
        _tutorialId = tutorialId;
    }

    public override IEnumerator InitializeController()
    {
        
        // Ids map to prefabs out of numeric order: for example, id 5 loads P_Tutorial_3 and id 2
        // loads P_Tutorial_6. An id with no case, such as 1, loads nothing and leaves
        // tutorialInstance null, so the later steps are skipped.
        switch (_tutorialId)
        {
            case 0:
                ResourceRequest req_0 = Resources.LoadAsync("Tutorial/TutorialPrefabs/P_Tutorial_0");
                // Yielding the ResourceRequest suspends the coroutine until the asynchronous load
                // completes, so asset is ready on the next line.
                yield return req_0;
                tutorialInstance = Instantiate((GameObject)req_0.asset).GetComponent<S_Tutorial>();
                break;

            case 5:
                ResourceRequest req_5 = Resources.LoadAsync("Tutorial/TutorialPrefabs/P_Tutorial_3");
                yield return req_5;
                tutorialInstance = Instantiate((GameObject)req_5.asset).GetComponent<S_Tutorial>();
                break;

            case 6:
                ResourceRequest req_6 = Resources.LoadAsync("Tutorial/TutorialPrefabs/P_Tutorial_2");
                yield return req_6;
                tutorialInstance = Instantiate((GameObject)req_6.asset).GetComponent<S_Tutorial>();
                break;
            case 3:
                ResourceRequest req_7 = Resources.LoadAsync("Tutorial/TutorialPrefabs/P_Tutorial_5");
                yield return req_7;
                tutorialInstance = Instantiate((GameObject)req_7.asset).GetComponent<S_Tutorial>();
                break;
            case 4:
                ResourceRequest req_8 = Resources.LoadAsync("Tutorial/TutorialPrefabs/P_Tutorial_4");
                yield return req_8;
                tutorialInstance = Instantiate((GameObject)req_8.asset).GetComponent<S_Tutorial>();
                break;
            case 2:
                ResourceRequest req_9 = Resources.LoadAsync("Tutorial/TutorialPrefabs/P_Tutorial_6");
                yield return req_9;
                tutorialInstance = Instantiate((GameObject)req_9.asset).GetComponent<S_Tutorial>();
                break;
        }

        if (tutorialInstance != null)
        {
            // Passing false keeps the prefab's local position, rotation and scale under the new
            // parent instead of keeping its world placement.
            tutorialInstance.transform.SetParent(transform, false);
            // screenManager is handed over before the tutorial's own init, because S_Tutorial_Five
            // casts it to C_BattleScreenManager in its TutorialRoutine.
            tutorialInstance.screenManager = screenManager;
            // Each yield return StartCoroutine waits for the nested coroutine to finish, so
            // PostInitSetting runs only after InitializeController has completed.
            yield return StartCoroutine(tutorialInstance.InitializeController());
            yield return StartCoroutine(tutorialInstance.PostInitSetting());
        }
        
    }

    public override IEnumerator PostInitSetting()
    {
        
        yield break;
    }

    /// <summary>
    /// Has the (object, EventArgs) shape of an EventHandler, so it can be attached directly to an
    /// event.
    /// </summary>
    public void StartTutorial(object sender, EventArgs args)
    {
        StartCoroutine(TutorialRoutine());
    }

    public IEnumerator TutorialRoutine()
    {
        switch (_tutorialId)
        {
            case 0:
                break;
        }

        if (tutorialInstance != null)
        {
            // Started without waiting, so the music begins at once while the tutorial runs on. The
            // routine belongs to this component and stops if it is disabled or destroyed.
            StartCoroutine(tutorialInstance.TutorialRoutine());

            //Play Tutorial BGM
            if (Locator.AudioManager != null)
            {
                Locator.AudioManager.PlayMusic(GameDefine.AudioDefine.MUSIC_BGM_Battlescreen);
            }
        }
        yield break;
    }
}
