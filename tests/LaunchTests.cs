using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchOpensTheFirstCanvasWithTheNicknamesLoaded()
    {
        var launch = Start();
        var shown = Run("show");
        Assert.Contains("canvas: First", shown);
        Assert.Contains("buttons: Send, Play", shown);
        var names = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "nickNames.txt")).Where(l => l.Trim() != "");
        Assert.Equal(names, GameManager.instance.names);
        Assert.Equal("0", GameManager.instance.bestScoreText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("AppSessionCount"));
        Assert.Equal(1, GameManager.ConsecutiveDailyPlay);
        Assert.NotEqual("None", GameManager.LastDailyPlayDate);
        Assert.DoesNotContain("Opened_Skin", launch);
        Assert.DoesNotContain("Exception", launch + shown);
    }

    [Fact]
    public void LaterLaunchAfterARoundShowsTheSavedStatsAndPadOnTheMainCanvas()
    {
        PlayerPrefs.SetInt(GameManager.prefsBestScore, 500);
        PlayerPrefs.SetInt(GameManager.prefsBestKills, 4);
        PlayerPrefs.SetInt(GameManager.prefsBestShipsDestroyed, 12);
        PlayerPrefs.SetInt(GameManager.prefsBestMaxShipCount, 9);
        Start();
        Run("click Play", "wait 1", "stick 1 0");
        for (int i = 0; i < 40 && !PlayerFleet.Instance.isDead; i++) Run("wait 0.5");
        Assert.Contains("canvas: Main", Run("wait 2.5", "show"));
        Run("click SwitchPad");
        int survived = (int)PlayerPrefs.GetFloat(GameManager.prefsLastSessionTime);
        Assert.True(survived > 5);

        var launch = Start();
        var shown = Run("show");
        Assert.Contains("canvas: Main", shown);
        Assert.Contains("SwitchPadText=Dynamic | LastScore=0 | BestScore=500 | LastKills=0 | BestKills=4 | LastShipsDestroyed=0 | BestShipsDestroyed=12 | LastFleetSize=3 | BestFleetSize=9 | LastSurvivalTime=" + survived + " | BestSurvivalTime=" + survived, shown);
        Assert.Contains("UI_Button_MM_ControllerDynamic", launch);
        Assert.True(GameManager.instance.DynamicPad.activeSelf);
        Assert.False(GameManager.instance.StaticPad.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("AppSessionCount"));
        Assert.DoesNotContain("Exception", launch + shown);
    }
}
