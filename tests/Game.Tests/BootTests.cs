using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests
{
    [Fact]
    public void TheGameBootsToTheMainPageShowingScoresCoinsAndLevels()
    {
        Scene.Load(null);
        Engine.Frame();

        string _screen = Commands.Report();
        Assert.Contains("page: 0 MainPage", _screen);
        Assert.Contains("MainPage/normalCurrentScore: 0", _screen);
        Assert.Contains("MainPage/bestScore: BEST:0", _screen);
        Assert.Contains("MainPage/softCurrencyUI: 0", _screen);
        Assert.Contains("MainPage/currentLevelText: 1", _screen);
        Assert.Contains("MainPage/nextLevelText: 2", _screen);
        Assert.DoesNotContain("[Exception]", _screen);
    }

    [Fact]
    public void ASecondStartReadsWhatTheFirstSaved()
    {
        string _prefs = Path.GetTempFileName();
        File.Delete(_prefs);
        try
        {
            Scene.Load(_prefs);
            Assert.Equal(1, GameManager.Instance.userData.savedData.TotalLogin);
            GameManager.Instance.AddFreeCoins(7);

            Scene.Load(_prefs);
            Engine.Frame();
            Assert.Equal(2, GameManager.Instance.userData.savedData.TotalLogin);
            Assert.Contains("MainPage/softCurrencyUI: 7", Commands.Report());
        }
        finally
        {
            File.Delete(_prefs);
        }
    }
}
