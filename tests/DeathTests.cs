using System.Linq;
using UnityEngine;
using Xunit;

public class DeathTests : GameTest
{
    PlayerFleet Player { get { return PlayerFleet.Instance; } }

    /// <summary>Steers out of the map and runs until the out-of-map timer has killed the fleet.</summary>
    string DieOutOfMap()
    {
        string printed = Run("stick 1 0");
        for (int i = 0; i < 60 && !Player.isDead; i++) printed += Run("wait 0.5");
        Assert.True(Player.isDead);
        return printed;
    }

    [Fact]
    public void DeathSavesTheStatsAndGoesBackToTheMenuAfterTwoSeconds()
    {
        Start();
        Run("type PlayerName Tester", "click Play", "wait 1");
        var died = DieOutOfMap();
        Assert.Contains("You are annihilated!", Run("show"));
        Assert.Contains("Leaderboard: survival time", died);
        Assert.DoesNotContain("Leaderboard: highscore", died);
        Assert.Equal(3, PlayerPrefs.GetInt(GameManager.prefsBestMaxShipCount));
        float first = PlayerPrefs.GetFloat(GameManager.prefsLastSessionTime);
        Assert.True(first > 5);
        Assert.Equal(first, PlayerPrefs.GetFloat(GameManager.prefsTotalPlayTime));
        Assert.Contains("canvas: Game", Run("wait 1.5", "show"));
        var menu = Run("wait 1", "show");
        Assert.Contains("canvas: Main", menu);
        Assert.Contains("BestSurvivalTime=" + (int)first, menu);
        Assert.NotNull(Host.Find<UnityEngine.UI.Button>("Play"));
        Assert.Null(Host.Find<UnityEngine.UI.Button>("StartBigger"));
        Assert.Null(Host.Find<UnityEngine.UI.Button>("RateNow"));
        Assert.DoesNotContain("Exception", died + menu);

        // Killed by a fleet in a shorter round: no record goes to the leaderboard, the totals grow,
        // the camera follows the killer, who scores the kill, until the menu comes back.
        Run("click Play", "wait 4");
        var killer = GameManager.instance.afs.fleets.First(f => f.gameObject.activeInHierarchy && f.fh.shipsList.Count > 0);
        int before = killer.score;
        Hit(killer, Player);
        var second = Run("frames 3", "show");
        Assert.True(Player.isDead);
        Assert.Contains(killer.name + " killed you!", second);
        Assert.DoesNotContain("Leaderboard:", second);
        Assert.Same(killer.fh.gameObject, FollowingCamera.instance.player);
        Assert.True(killer.score >= before + 30);
        Assert.Equal(first, PlayerPrefs.GetFloat(GameManager.prefsBestSessionTime));
        Assert.True(PlayerPrefs.GetFloat(GameManager.prefsTotalPlayTime) > first + 3);
        Assert.Contains("canvas: Main", Run("wait 2.1", "show"));
        Assert.Same(Player.gameObject, FollowingCamera.instance.player);
    }

    [Fact]
    public void ScreenshotButtonSlidesInAndAShotOpensTheScreenshotCanvasAfterDeath()
    {
        Start();
        Run("click Play", "wait 1");
        var button = GameManager.instance.screenshotButton;
        Vector2 rest = button.anchoredPosition;
        Run("wait 4");
        Assert.Equal(rest, button.anchoredPosition);
        Run("wait 1.5");
        Assert.Equal(rest.x - GameManager.instance.deltaXForScreenShotbutton, button.anchoredPosition.x);
        var shot = Run("click Screenshot");
        Assert.DoesNotContain("no active button", shot);
        DieOutOfMap();
        Assert.Equal(rest, button.anchoredPosition);
        Assert.Contains("canvas: Screenshot", Run("wait 2.1", "show"));
        Assert.NotNull(Host.Find<UnityEngine.UI.RawImage>("Screenshot").texture);
        Assert.Contains("canvas: Main", Run("click ScreenshotBack", "show"));

        // Without a shot the next death goes straight to the menu.
        Run("click Play", "wait 1");
        DieOutOfMap();
        Assert.Contains("canvas: Main", Run("wait 2.1", "show"));
    }

    [Fact]
    public void BackFromALongRoundTheRatePopupWinsOverAnInterstitial()
    {
        // Arranged: the third session, rounds made long by moving their start back, and over a minute
        // of realtime since the start.
        PlayerPrefs.SetInt("AppSessionCount", 2);
        Start();
        typeof(Time).GetProperty("realtimeSinceStartup").SetValue(null, 61f);
        Run("ads close", "click Play", "wait 1");
        GameManager.instance.playSessionTimeStart -= 30;
        DieOutOfMap();
        var back = Run("wait 2.1");
        Assert.NotNull(Host.Find<UnityEngine.UI.Button>("RateNow"));
        Assert.DoesNotContain("interstitial", back);
        Run("click RateLater", "click CongratsClose");

        // Asked later: no popup before laterRate's sessions, so the next round over 10 s brings an
        // interstitial instead.
        Run("click PlayNormal", "wait 1");
        GameManager.instance.playSessionTimeStart -= 10;
        DieOutOfMap();
        back = Run("wait 2.1");
        Assert.Null(Host.Find<UnityEngine.UI.Button>("RateNow"));
        Assert.Contains("AdManager: interstitial ad shown", back);
        Assert.Contains("GameAnalytics: design event AD_Interstitial", back);
    }
}
