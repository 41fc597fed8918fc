/*
 * Boots with no prefs path and checks the first frame's text report for the main page, zero scores
 * and coins, levels 1 and 2 and no exception; the assembly attribute runs all tests one at a time
 * because they share one static scene.
 */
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
}
