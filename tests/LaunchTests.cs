/*
 * Checks the two ways the game opens. A fresh prefs file lands on the First canvas with the
 * nickname list loaded and the session and daily-play counters started. Prefs seeded before Start
 * land on the Main canvas, with the saved stats and the controller type shown.
 */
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
        // The expected names are the non-blank lines of Resources/nickNames.txt next to the test
        // binaries, in file order.
        var names = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "nickNames.txt")).Where(l => l.Trim() != "");
        Assert.Equal(names, GameManager.instance.names);
        Assert.Equal("0", GameManager.instance.bestScoreText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("AppSessionCount"));
        Assert.Equal(1, GameManager.ConsecutiveDailyPlay);
        // Only checked to differ from None; no particular date is expected.
        Assert.NotEqual("None", GameManager.LastDailyPlayDate);
        Assert.DoesNotContain("Opened_Skin", launch);
        Assert.DoesNotContain("Exception", launch + shown);
    }

    [Fact]
    public void LaterLaunchShowsTheSavedStatsAndPadOnTheMainCanvas()
    {
        PlayerPrefs.SetInt(GameManager.prefsBestScore, 500);
        PlayerPrefs.SetInt(GameManager.prefsBestKills, 4);
        PlayerPrefs.SetInt(GameManager.prefsBestShipsDestroyed, 12);
        PlayerPrefs.SetInt(GameManager.prefsBestMaxShipCount, 9);
        PlayerPrefs.SetInt(GameManager.prefsLastScore, 20);
        PlayerPrefs.SetInt(GameManager.prefsLastShipsDestroyed, 3);
        PlayerPrefs.SetInt(GameManager.prefsLastMaxShipCount, 6);
        PlayerPrefs.SetFloat(GameManager.prefsLastSessionTime, 12.5f);
        PlayerPrefs.SetFloat(GameManager.prefsBestSessionTime, 31.5f);
        // Controller Type 1 selects the dynamic pad, as the SwitchPadText line and the two pad
        // objects below confirm.
        PlayerPrefs.SetInt("Controller Type", 1);

        var launch = Start();
        var shown = Run("show");
        Assert.Contains("canvas: Main", shown);
        // Float times show truncated: 12.5 prints as 12 and 31.5 as 31; LastKills is 0 because no
        // last-kills value was seeded.
        Assert.Contains("SwitchPadText=Dynamic | LastScore=20 | BestScore=500 | LastKills=0 | BestKills=4 | LastShipsDestroyed=3 | BestShipsDestroyed=12 | LastFleetSize=6 | BestFleetSize=9 | LastSurvivalTime=12 | BestSurvivalTime=31", shown);
        Assert.Contains("UI_Button_MM_ControllerDynamic", launch);
        Assert.True(GameManager.instance.DynamicPad.activeSelf);
        Assert.False(GameManager.instance.StaticPad.activeSelf);
        // Seeded stats do not add sessions, so this launch still counts only 1.
        Assert.Equal(1, PlayerPrefs.GetInt("AppSessionCount"));
        Assert.DoesNotContain("Exception", launch + shown);
    }
}
