/*
 * Signs the player in to Google Play Games and hands the resulting server auth code to
 * C_PlayFabManager.GooglePlayLogin. LoginGameServices first starts a 15-second timeout coroutine,
 * configures and activates PlayGamesPlatform, then either requests a fresh code for an already
 * authenticated user or authenticates first. Each success path stops the timeout through
 * StopTimeoutRoutine. If the timer runs out, the player is sent back to LoginScreen with a failure
 * popup and the stored CurrentLoginSession key is deleted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class C_GameServicesManager : MonoBehaviour
{
    private static C_GameServicesManager _instance;

    /// <summary>
    /// Seconds left before login is treated as failed; TimeoutTimer counts it down and a failed
    /// authentication sets it to zero.
    /// </summary>
    private float timeoutTime = 0;
    private Coroutine thisSessionRoutine;
    /// <summary>
    /// One cached wait object is reused every tick instead of allocating a new one each second.
    /// </summary>
    private WaitForSeconds wait1Sec = new WaitForSeconds(1f);

    public static C_GameServicesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<C_GameServicesManager>();

                // Tell unity not to destroy this object when loading a new scene
                if (_instance)
                {
                    DontDestroyOnLoad(_instance);
                }
            }

            return _instance;
        }
    }

    void Awake()
    {
        // make sure we can access this component anytime and anywhere inside our project
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        // If this succeeds, a later LoginGameServices call sees an authenticated user and takes
        // the shorter auth-code path.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {

            }
        });
    }

    public void LoginGameServices()
    {
        // Stopping any earlier timer first means repeated calls never leave two timeouts running.
        StopTimeoutRoutine();
        thisSessionRoutine = StartCoroutine(TimeoutTimer());
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .AddOauthScope("profile")
            .RequestServerAuthCode(false)
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.GetAnotherServerAuthCode(
                true,
                (string ret) =>
                {
                    StopTimeoutRoutine();
                    C_PlayFabManager.Instance.GooglePlayLogin(ret);
                }
            );
            return;
        }
        Social.localUser.Authenticate((bool success, string msg) =>
        {
            if (success == true)
            {
                Debug.Log("Login success " + msg);
                StopTimeoutRoutine();
                C_PlayFabManager.Instance.GooglePlayLogin(PlayGamesPlatform.Instance.GetServerAuthCode());
                return;
            }
            Debug.Log("Error: " + msg);
            // Zeroing the counter makes the timer loop exit after its current one-second wait, so
            // failure handling runs within about a second instead of 15.
            timeoutTime = 0;
        });
    }

    private IEnumerator TimeoutTimer()
    {
        timeoutTime = 15;
        // Starting at 15 with one-second waits, the warning runs about 15 seconds after login
        // began unless the coroutine is stopped first.
        while (timeoutTime > 0)
        {
            yield return wait1Sec;
            timeoutTime--;
        }

        Debug.LogWarning("Timeout...");
        StartCoroutine(C_GameManager.Instance.SwitchScene("LoginScreen", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1), C_GameManager.Instance.FakeLoad(0.0f, 0.5f, 1f)));
        C_GameManager.Instance.ShowPopupMessage("Common/GPFail");
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("CurrentLoginSession");
    }

    private void StopTimeoutRoutine()
    {
        Debug.LogWarning("Stop timeout Routine...");
        if (thisSessionRoutine != null)
            StopCoroutine(thisSessionRoutine);
    }
}
