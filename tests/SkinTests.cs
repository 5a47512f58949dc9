/*
 * Drives the skins screen and skin unlocks end to end through the GameTest host. Each test seeds
 * PlayerPrefs before StartReturning, so launch sees those saved stats. It then scripts the game
 * with Run commands (clicks, frame and time waits, ad and pause events) and checks the returned
 * log text, saved prefs, live UI objects and the fleet's first ship. The three helpers read
 * singletons, so they only work after a launch has built them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The skins screen, condition, watch-ad and social skins.</summary>
public class SkinTests : GameTest
{
    static SkinItem Item(int i) { return SkinCollection.Instance.skinItems[i]; }
    static ShipType Type(int i) { return GameManager.instance.ShipStore.shipTypes[i]; }
    static Ship FirstShip() { return PlayerFleet.Instance.fh.shipsList[0]; }

    [Fact]
    public void SelectedSkinIsSavedAndRidesTheNextRound()
    {
        PlayerPrefs.SetInt("Skin_Hunter", 1);
        StartReturning();
        // With Skin_Hunter saved as 1, item 1 counts as unlocked, so the dump shows no condition
        // text for it.
        Assert.DoesNotContain("ConditionText1", Run("click Skins", "frames 2", "show"));
        Run("click Select1", "frames 1");
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedItemIndex"));
        // Choosing item 1 removes its Select button but leaves the others, and item 0 loses its
        // selected panel.
        Assert.Null(Host.Find<Button>("Select1"));
        Assert.NotNull(Host.Find<Button>("Select0"));
        Assert.False(Item(0).selectedPanel.activeSelf);
        var round = Run("click SkinPlay", "wait 1");
        Assert.Contains("Selected_Skin_Hunter", round);
        // The round uses ship type 1's sprite for skin 1, so these tests treat skin index and ship
        // type index as the same.
        Assert.Same(Type(1).shipSprite, FirstShip().spriteRenderer.sprite);
    }

    [Fact]
    public void BasicColoursCycleBothWaysAndTintTheFleet()
    {
        StartReturning();
        var colors = GameManager.instance.colorList;
        Run("click Skins", "frames 2", "click PrevColor");
        // Stepping back from the first colour wraps to the last index; two steps forward then pass
        // index 0 and land on 1.
        Assert.Equal(colors.Count - 1, PlayerPrefs.GetInt("Player Color"));
        Run("click NextColor", "click NextColor");
        Assert.Equal(1, PlayerPrefs.GetInt("Player Color"));
        Assert.Equal(colors[1], ColorSelection.Instance.ColorBox.color);
        Assert.Equal(colors[1], Item(0).itemImage[0].color);
        Run("click SkinPlay", "wait 1");
        Assert.Equal(colors[1], FirstShip().spriteRenderer.color);
    }

    [Fact]
    public void SavedStatsAtTheLimitsUnlockConditionSkinsShownInTurn()
    {
        // Every stat sits exactly on its limit, and the play date is a day back. This shows the
        // limits are inclusive, since the locked-skins test uses values one below.
        PlayerPrefs.SetInt("Last Score", 100);
        PlayerPrefs.SetInt("Last Kills", 1);
        PlayerPrefs.SetFloat("Last Session Time", 30);
        PlayerPrefs.SetInt("Total Kills", 3);
        PlayerPrefs.SetInt("Last Ships Destroyed", 5);
        PlayerPrefs.SetString("LastDailyPlayDate", DateTime.UtcNow.AddDays(-1).ToString());
        var launch = StartReturning();
        var names = new[] { "Hunter", "Scorer", "Survivor", "Slayer", "Regular", "Returner", "Wrecker" };
        foreach (var n in names) Assert.Contains("Opened_Skin_" + n, launch);
        Assert.DoesNotContain("Opened_Skin_Watcher", launch);
        // Playing again a day after the saved date raises the streak from 1 to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("ConsecutiveDailyPlay"));
        Assert.Equal(UICanvasType.Congrats, UICanvasController.instance.CurrentCanvasType);

        var congrats = UICanvasController.instance.congratsCanvas.GetComponent<CongratsScreen>();
        // Texture names match skin names here. Sorting both lists checks that each unlocked skin
        // is shown exactly once, in any order.
        var shown = new[] { congrats.skinImage.texture.name }.ToList();
        // Builds the expected share log line for whichever skin image is currently shown.
        string Shared(string on) => "Share on " + on + ": Hey! Check out #shootersio. I've got a new skin! http://www.game.example with image " + shown.Last();
        Assert.Contains(Shared("Twitter"), Run("click CongratsTwitter"));
        Assert.Contains(Shared("Facebook"), Run("click CongratsFacebook"));
        // The first skin is already showing, so the close button is pressed one fewer time than
        // there are names to reach each remaining queued skin.
        for (int i = 1; i < names.Length; i++) { Run("click CongratsClose"); shown.Add(congrats.skinImage.texture.name); }
        Assert.Equal(names.OrderBy(n => n), shown.OrderBy(n => n));
        Assert.Contains(Shared("Facebook"), Run("click CongratsFacebook"));
        Run("click CongratsClose");
        // Closing the last queued skin leaves Congrats for the main canvas.
        Assert.Equal(UICanvasType.Main, UICanvasController.instance.CurrentCanvasType);
    }

    [Fact]
    public void SkinUnlockedInARoundQueuesTheCongratsCanvasAfterDeath()
    {
        StartReturning();
        Run("click Play", "wait 1", "stick 1 0");
        // The streak is raised mid-round, so the Regular unlock fires at death rather than at
        // launch.
        PlayerPrefs.SetInt("ConsecutiveDailyPlay", 2);
        var death = Run("wait 14");
        Assert.Contains("Opened_Skin_Regular", death);
        Assert.Equal(UICanvasType.Congrats, UICanvasController.instance.CurrentCanvasType);
    }

    [Fact]
    public void StatsBelowTheLimitsKeepSkinsLockedWithProgressTexts()
    {
        // Each value is one below its limit, and today's date keeps the streak from growing.
        PlayerPrefs.SetInt("Last Score", 99);
        PlayerPrefs.SetFloat("Last Session Time", 29.9f);
        PlayerPrefs.SetInt("Total Kills", 2);
        PlayerPrefs.SetString("LastDailyPlayDate", DateTime.UtcNow.ToString());
        var launch = StartReturning();
        Assert.DoesNotContain("Opened_Skin", launch);
        var shown = Run("click Skins", "frames 2", "show");
        Assert.Contains("ConditionText2=Make 100 Score in a single game to unlock!", shown);
        // Kill progress shows as current over limit (2/3), and days as 1/2 Days.
        Assert.Contains("ConditionRemaining4=2/3", shown);
        Assert.Contains("ConditionRemaining5=1/2 Days", shown);
        // A locked item offers Try but no Select button.
        Assert.Contains("Try3", shown);
        Assert.DoesNotContain("Select2", shown);
    }

    [Fact]
    public void WatchAdPopupCountsFinishedAdsAndWaitsOutTheCountdown()
    {
        StartReturning();
        var none = Run("click Skins", "frames 2", "click WatchAd8", "frames 1", "show");
        Assert.Contains("NoVideo=No video available", none);
        // With no ad loaded, the popup shows NoVideo and hides its watch button.
        Assert.DoesNotContain("PopupWatchAd", none);

        Run("click PopupClose", "ads close", "click WatchAd8", "frames 1", "click PopupWatchAd", "frames 3");
        // An ad closed before it finishes adds nothing to the counter.
        Assert.Equal(0, PlayerPrefs.GetInt("RewardedSkinCounter8"));
        var watched = Run("ads finish", "click PopupClose", "click WatchAd8", "frames 1", "click PopupWatchAd", "frames 3", "show");
        Assert.Contains("(1/2)", watched);
        // A finished ad counts one of two and starts a countdown of about a day. The prefix match
        // allows a few seconds to have passed.
        Assert.Contains("Countdown=23:59:5", watched);
        // While the countdown runs, reopening the popup hides the watch button.
        Assert.DoesNotContain("PopupWatchAd", Run("click PopupClose", "click WatchAd8", "frames 2", "show"));

        // A day later the countdown is over: the next opening offers the ad again, and the limit unlocks the skin.
        PlayerPrefs.SetString("RewardedSkinCountdown8", DateTime.UtcNow.AddDays(-1.01).ToString());
        Run("click PopupClose", "click WatchAd8", "frames 2", "click PopupClose", "click WatchAd8", "frames 1");
        var unlocked = Run("click PopupWatchAd", "frames 3", "show");
        Assert.Contains("Opened_Skin_Watcher", unlocked);
        Assert.Contains("(2/2)", unlocked);
        // Reaching 2/2 unlocks the skin and also selects it.
        Assert.Equal(8, PlayerPrefs.GetInt("SelectedItemIndex"));
        Run("click PopupClose", "click SkinClose");
        // The unlock's Congrats canvas appears only once the skins screen is closed.
        Assert.Equal(UICanvasType.Congrats, UICanvasController.instance.CurrentCanvasType);
    }

    [Fact]
    public void FanButtonOpensAppThenWebUnlocksOnceAndRotates()
    {
        StartReturning();
        // When the game does not pause, the app link and then the web page both open, and the skin
        // unlocks.
        var click = Run("click Youtube", "wait 1.1");
        Assert.Contains("[OpenURL] https://youtube.com/examplestudio", click);
        Assert.Contains("[OpenURL] https://www.youtube.com/examplestudio", click);
        Assert.Contains("Opened_Skin_Subscriber", click);
        Assert.Equal(UICanvasType.Congrats, UICanvasController.instance.CurrentCanvasType);
        var menu = Run("click CongratsClose", "show");
        Assert.Contains("Instagram", menu);
        Assert.DoesNotContain("Youtube", menu);
        // After an unlock, the menu's social button moves on to the next one and saves its name.
        Assert.Equal("Instagram", PlayerPrefs.GetString("CurrentButton"));

        // The app opened (the game paused): no web page afterwards.
        var left = Run("click Instagram", "pause", "resume 5", "wait 1.1");
        Assert.Contains("instagram://", left);
        Assert.DoesNotContain("https://www.instagram.com", left);
    }

    [Fact]
    public void SkinPageOpenButtonUnlocksItsSkinOnce()
    {
        StartReturning();
        var open = Run("click Skins", "frames 2", "click Open9", "wait 1");
        Assert.Contains("[OpenURL] fb://page/", open);
        Assert.Contains("[OpenURL] https://www.facebook.com/examplestudio/", open);
        // The skin unlocks once, even though both the app link and the web link open.
        Assert.Single(open.Split('\n'), l => l.Contains("Opened_Skin_Fan"));
        Assert.Equal(1, PlayerPrefs.GetInt("Skin_Fan"));
        Assert.Equal(UICanvasType.Congrats, UICanvasController.instance.CurrentCanvasType);
        Assert.Equal("Twitter", PlayerPrefs.GetString("CurrentButton"));
    }
}
