/*
 * Shows Unity rewarded video ads and keeps the ads service initialised. Start initialises ads and
 * starts a retry coroutine that calls InitAds every retryInitAdsTime seconds until the rewarded
 * placement is ready. ShowRewardedAd queues the caller's reward on finishAds and mutes audio;
 * HandleShowResult pays the reward only for a finished ad, then restores audio, clears the queue
 * and restarts the retry loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class C_AdsManager : MonoBehaviour
{
    private static C_AdsManager _instance;
    /// <summary>
    /// Finds the component in the scene on first access; returns null if none exists.
    /// </summary>
    public static C_AdsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<C_AdsManager>();

                // Tell unity not to destroy this object when loading a new scene
                if (_instance)
                {
                    DontDestroyOnLoad(_instance);
                }
            }

            return _instance;
        }
    }

    public Action finishAds;

    [Header("Test Mode")]
    public bool enableTestMode;
    [Header("Game ID")]
    public string gameId = "YOUR_UNITY_ADS_GAME_ID";
    [Header("Reward Ads ID")]
    public string rewardedAds = "rewardedVideo";

    private Coroutine _refreshAds;
    public int retryInitAdsTime = 100;

    #region Unity Methods

    void Start()
    {
        InitAds();
        RefreshAds();
    }

    #endregion

    #region Public Methods

    public void InitAds()
    {
        // Check if the platform is supported, and if the Advertisements service is not
        // already initialized, then initialize it
        if (Advertisement.isSupported && !Advertisement.IsReady())
        {
            Advertisement.Initialize(gameId, enableTestMode);
        }

    }

    public void ShowRewardedAd(Action rewardFunction)
    {
        // When no ad is ready the reward callback is dropped and nothing is shown.
        if (Advertisement.IsReady(rewardedAds))
        {
            // Callbacks add up here until HandleShowResult clears them after the ad ends.
            finishAds += rewardFunction;
            AudioListener.volume = 0f;
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(rewardedAds, options);
        }
    }
        
    public bool RewardedAdsReady()
    {
        if (Advertisement.IsReady(rewardedAds))
        {
            return true;
        }
        return false;
    }

    #endregion

    #region Private Methods

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Skipped or failed ads fall through with no reward, but still get the cleanup below.
            case ShowResult.Finished:
                if(finishAds != null)
                    finishAds();
                break;
        }
        AudioListener.volume = 1f;
        // Clearing stops this reward from firing again after the next ad.
        finishAds = null;
        InitAds();
        RefreshAds();
    }

    IEnumerator RetryInitAds()
    {
        // With the default of 100, the first retry waits 100 seconds after Start or after an ad.
        yield return new WaitForSeconds(retryInitAdsTime);
        while (RewardedAdsReady() is false)
        {
            InitAds();
            yield return new WaitForSeconds(retryInitAdsTime);
        }
    }

    void RefreshAds()
    {
        // Stopping the old coroutine keeps only one retry loop running.
        if (_refreshAds != null) StopCoroutine(_refreshAds);
        _refreshAds = StartCoroutine(RetryInitAds());
    }

    #endregion
}
