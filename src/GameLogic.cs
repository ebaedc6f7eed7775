/*
 * Keeps one persistent instance of this component across scene loads and sets up shared services
 * when it wakes. Awake creates the coroutine runner, the audio manager and the UI manager,
 * registers each with Locator, and opens the main menu panels. Start waits for the end of the
 * first frame, copies the vibration setting from C_GameManager, then creates the tutorial UI
 * manager and may start the first tutorial. Two dispatcher events, subscribed only while enabled,
 * set the vibration flag and trigger vibration.
 */
using UnityEngine;
using I2.Loc;
using System.Collections;

#pragma warning disable 0108

public class GameLogic : MonoBehaviour
{
    public static GameLogic Instance = null;
    /// <summary>
    /// When set in the inspector, Start runs the "Tutorial1" sequence after one extra end-of-frame
    /// wait.
    /// </summary>
    [SerializeField] private bool startUITutorial;
    private static bool _initialized = false;

    private CoroutineController coroutineController;
    private Game.AudioManager audioManager;
    private UIManager uiManager;
    private TutorialUIManager tutorialUIManager;
    private bool isEnableVibrate;

    /// <summary>
    /// Subscriptions are paired with removals in OnDisable, so the events reach this object only
    /// while it is enabled.
    /// </summary>
    private void OnEnable()
    {
        Framework.Common.Event.EventDispatcher.AddListener<bool>("PhoneEvent.SetVibrationFlag",
            SetVibrationFlag);
        Framework.Common.Event.EventDispatcher.AddListener("PhoneEvent.Vibrate", Vibrate);
    }

    private void OnDisable()
    {
        Framework.Common.Event.EventDispatcher.RemoveListener<bool>("PhoneEvent.SetVibrationFlag",
            SetVibrationFlag);
        Framework.Common.Event.EventDispatcher.RemoveListener("PhoneEvent.Vibrate", Vibrate);
    }

    private void SetVibrationFlag(bool isOn)
    {
        isEnableVibrate = isOn;
    }

    /// <summary>
    /// Does nothing unless the flag from Start or from the flag event is true.
    /// </summary>
    private void Vibrate()
    {
        if (isEnableVibrate)
            Handheld.Vibrate();
    }

    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        // Keeps the application running while it is not focused.
        Application.runInBackground = true;
        LeanTween.init();

        coroutineController = new GameObject("CoroutineController").AddComponent<CoroutineController>();
        Locator.Provide(coroutineController);

        audioManager = new Game.AudioManager();
        Locator.Provide(audioManager);

        uiManager = new UIManager();
        Locator.Provide(uiManager);

        // The three panel types go to OpenPanel together in one call.
        Locator.UIManager.OpenPanel(typeof(BottomMainMenuPanel), typeof(MainMenuHorizontalScrollSnap),
            typeof(MainMenuPanel));
    }

    /// <summary>
    /// Waiting until the end of the frame lets other objects finish their own setup before
    /// C_GameManager.Instance is read.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        isEnableVibrate = C_GameManager.Instance.VibrationActive;

        tutorialUIManager = new TutorialUIManager();
        Locator.Provide(tutorialUIManager);

        if (startUITutorial)
        {
            yield return new WaitForEndOfFrame();
            tutorialUIManager.Initialize("Tutorial1");
        }
    }

    /// <summary>
    /// Builds the sequence name from the index, so 3 gives "Tutorial3", and runs it at the end of
    /// the frame; it depends on Start having already created tutorialUIManager.
    /// </summary>
    public void StartMainMenuTutorial(int tutorialIndex)
    {
        Locator.CoroutineController.StartCoroutine(CoroutineUtils.DelayEndOfFrame(() =>
        {
            tutorialUIManager.Initialize("Tutorial" + tutorialIndex);
        }));
    }
}
