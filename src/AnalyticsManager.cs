/*
 * Reports chest events to PlayFab and starts Firebase Analytics for the session. The three static
 * chest methods build the same body of area, rarity and slot from a PD_OwnedChestInfo and differ
 * only in the event name sent. They need no instance and return before PlayFab answers; both
 * callbacks only write to the log. Awake keeps the first AnalyticsManager alive across scene
 * loads, and its Start logs a Firebase login event once dependencies resolve.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    protected static AnalyticsManager s_analyticsManager;

    /// <summary>
    /// The call is asynchronous: the caller learns nothing of success or failure, which only reach
    /// the Unity log.
    /// </summary>
    public static void ChestUnlock(PD_OwnedChestInfo _chest)
    {
        var request = new WriteClientPlayerEventRequest
        {
            EventName = "player_chest_unlock",
            Body = new Dictionary<string, object>() {
            { "AreaId", _chest.areaId },
            { "Rarity", _chest.chestRarity },
            { "SlotId", _chest.slotId }
        },
        };

        PlayFabClientAPI.WritePlayerEvent(request, result =>
        {
            Debug.Log("Success");
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
        });
    }

    public static void ChestOpenWithGem(PD_OwnedChestInfo _chest)
    {
        var request = new WriteClientPlayerEventRequest
        {
            EventName = "player_chest_gemOpen",
            Body = new Dictionary<string, object>() {
            { "AreaId", _chest.areaId },
            { "Rarity", _chest.chestRarity },
            { "SlotId", _chest.slotId }
        },
        };

        PlayFabClientAPI.WritePlayerEvent(request, result =>
        {
            Debug.Log("Success");
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
        });
    }

    public static void ChestOpen(PD_OwnedChestInfo _chest)
    {
        var request = new WriteClientPlayerEventRequest
        {
            EventName = "player_chest_open",
            Body = new Dictionary<string, object>() {
            { "AreaId", _chest.areaId },
            { "Rarity", _chest.chestRarity },
            { "SlotId", _chest.slotId }
        },
        };

        PlayFabClientAPI.WritePlayerEvent(request, result =>
        {
            Debug.Log("Success");
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
        });
    }

    void Awake()
    {
        // A later copy, such as one in a reloaded scene, removes its own GameObject, so the first
        // instance stays the single live one.
        if(s_analyticsManager != null)
        {
            Destroy(gameObject);
            // Returning here keeps the duplicate from overwriting s_analyticsManager.
            return;
        }

        s_analyticsManager = this;
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // ContinueWith may run the callback off the Unity main thread, so it only logs and touches
        // no scene objects.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
            }
            else
            {
                // Firebase Unity SDK is not safe to use here.
                Debug.LogError(String.Format(
                    "Could not resolve all Firebase dependencies: {0}", dependencyStatus
                ));
            }
        });
    }
}
