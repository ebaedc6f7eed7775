using System;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

[Collection("Engine")]
public class BootTests
{
    public BootTests()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Engine.Reset();
        UnityEngine.Random.InitState(1);
    }

    [Fact]
    public void SplashFadesThenLoadsTheLanguagePicker()
    {
        Engine.Start("Splash");
        Engine.Step(1f);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        Engine.Step(3f);
        Assert.Equal("LanguageSelection", SceneManager.GetActiveScene().name);
    }
}
