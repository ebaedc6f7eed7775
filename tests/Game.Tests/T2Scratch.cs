using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;

public class T2Scratch : GameTest
{
    private readonly ITestOutputHelper o;
    public T2Scratch(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Menu1()
    {
        StartLoggedIn(0, new Dictionary<string, string> { { "PlayerTutorialProgress", "1" } });
        o.WriteLine("progress " + C_PlayerManager.Instance.playerData.TutorialProgress + " running " + Locator.TutorialUIManager?.IsTutorialRunning);
        o.WriteLine(Engine.Show("RootUI"));
    }
}
