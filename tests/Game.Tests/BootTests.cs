using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void SplashFadesThenLoadsTheLanguagePicker()
    {
        Restart("Splash");
        UnityEngine.StandIn.Engine.Step(1f);
        Assert.Equal("Splash", ActiveScene);
        Assert.True(StepUntil(() => ActiveScene == "LanguageSelection", 4f));
    }
}
