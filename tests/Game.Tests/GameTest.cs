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
                else if (field.IsInitOnly && typeof(IDictionary).IsAssignableFrom(field.FieldType))
                {
                    ((IDictionary)field.GetValue(null))?.Clear();
                }
            }
        }
    }
}
