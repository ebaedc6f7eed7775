using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Base of the tests that drive the game: each test gets its own data folder, a reset engine, a seeded Random, and
/// the game's static state as a fresh process has it. Tests sharing that static state run in the "Engine" collection.
/// </summary>
[Collection("Engine")]
public abstract class GameTest
{
    protected readonly string DataDir;

    protected GameTest()
    {
        DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Restart(null);
    }

    /// <summary>Ends the running game and, when a scene is named, starts again from it, keeping the data folder.</summary>
    protected static void Restart(string scene)
    {
        Engine.Reset();
        ResetGameStatics();
        UnityEngine.Random.InitState(1);
        if (scene != null)
        {
            Engine.Start(scene);
        }
    }

    /// <summary>
    /// Makes a guest account on the PlayFab stand-in for this device (display name, trophies and user data such as
    /// "PlayerTutorialProgress"), saves the guest session, starts at 00_Launcher and runs until the main menu is
    /// loaded and ready (C_GameManager.IsDoneLoading). Returns the account's PlayFabId.
    /// </summary>
    protected static string StartLoggedIn(int trophies = 3000, System.Collections.Generic.Dictionary<string, string> userData = null)
    {
        string id = PlayFab.PlayFabStandIn.CreatePlayer("Tester", new System.Collections.Generic.Dictionary<string, int> { { "PlayerSavedTrophy", trophies } },
            SystemInfo.deviceUniqueIdentifier);
        PlayFab.PlayFabStandIn.SetUserData(id, "PlayerTutorialProgress", "6");
        if (userData != null)
        {
            foreach (var entry in userData)
            {
                PlayFab.PlayFabStandIn.SetUserData(id, entry.Key, entry.Value);
            }
        }
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CurrentLoginSession", 0);
        Engine.Start("00_Launcher");
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene" && C_GameManager.Instance.IsDoneLoading, 30f), "the main menu did not load");
        Engine.Step(2f);
        return id;
    }

    protected static string ActiveScene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    /// <summary>Runs frames until the condition holds, at most the given seconds of game time.</summary>
    protected static bool StepUntil(Func<bool> condition, float maxSeconds)
    {
        for (float t = 0f; t < maxSeconds; t += Engine.FrameTime)
        {
            if (condition())
            {
                return true;
            }
            Engine.Frame();
        }
        return condition();
    }

    protected static T Find<T>(string path) where T : Component
    {
        GameObject go = Engine.Find(path);
        Assert.True(go != null, "no object at " + path);
        return go.GetComponent<T>();
    }

    private static void ResetGameStatics()
    {
        foreach (Type type in typeof(C_GameManager).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters)
            {
                continue;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.IsLiteral)
                {
                    continue;
                }
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) || (!field.IsInitOnly
                    && (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(UIManager)
                        || field.FieldType == typeof(Game.AudioManager))))
                {
                    field.SetValue(null, null);
                }
                else if (!field.IsInitOnly && field.FieldType == typeof(bool))
                {
                    // "loaded once" flags (D_AllStaticDatas, GameLogic) start false in a fresh process.
                    field.SetValue(null, false);
                }
                else if (field.IsInitOnly && typeof(IDictionary).IsAssignableFrom(field.FieldType))
                {
                    ((IDictionary)field.GetValue(null))?.Clear();
                }
            }
        }
    }
}
