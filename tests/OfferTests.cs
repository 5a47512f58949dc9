using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OfferTests : GameTest
{
    PlayerFleet Player { get { return PlayerFleet.Instance; } }

    /// <summary>A quick death: once ghost mode is over, a bullet of an AI fleet lies on each of the player's ships.</summary>
    void KilledByAFleet()
    {
        while (Player.ghostMode) Run("frames 5");
        var killer = GameManager.instance.afs.fleets.First(f => f.gameObject.activeInHierarchy && f.fh.shipsList.Count > 0);
        Hit(killer, Player);
        Run("frames 3");
        Assert.True(Player.isDead);
    }

    /// <summary>Plays a round from the menu (Play, or PlayNormal beside the start-bigger offer).</summary>
    void Play() { Run(Host.Find<Button>("Play") != null ? "click Play" : "click PlayNormal", "wait 1"); }

    /// <summary>A round with the score and kills arranged on the fleet (earning 200 by play is too slow),
    /// made 10 s longer by moving its start back.</summary>
    void DieAfterAGoodRound(int score = 250)
    {
        Play();
        Player.score = score;
        Player.killCount = 2;
        Player.shipsDestroyedInThisSession = 7;
        GameManager.instance.playSessionTimeStart -= 10;
        // The skins such a round unlocks are already open, so no congrats canvas covers the menu.
        foreach (var skin in new[] { "Scorer", "Hunter", "Wrecker", "Slayer" }) PlayerPrefs.SetInt("Skin_" + skin, 1);
        KilledByAFleet();
    }

    [Fact]
    public void AFinishedReviveAdRevivesWithTheRoundsScore()
    {
        Start();
        Run("ads finish");
        DieAfterAGoodRound();
        Assert.Null(Host.Find<Button>("ReviveWatchAd"));
        var offer = Run("wait 1.1", "show");
        Assert.Contains("ReviveWatchAd, ReviveClose", offer);
        Assert.Contains("UI_Popup_Revive", offer);
        var revived = Run("click ReviveWatchAd", "wait 1", "show");
        Assert.Contains("AdManager: rewarded ad shown for Revive, CLOSE_FINISHED", revived);
        Assert.Contains("AD_Start_Revive", revived);
        Assert.False(Player.isDead);
        Assert.Equal(new[] { 250, 2, 7 }, new[] { Player.score, Player.killCount, Player.shipsDestroyedInThisSession });
        Assert.DoesNotContain("ReviveClose", revived);
        Assert.Contains("canvas: Game", revived);

        // The revive is offered once: the next death goes on to the menu.
        KilledByAFleet();
        Assert.Contains("canvas: Main", Run("wait 2.1", "show"));
        Assert.Null(Host.Find<Button>("ReviveWatchAd"));
    }

    [Fact]
    public void ReviveIsOfferedOnlyWithAnAdAnd200ScoreAndClosingGoesToTheMenu()
    {
        Start();
        DieAfterAGoodRound();
        Run("wait 1.1");
        Assert.Null(Host.Find<Button>("ReviveWatchAd"));
        Run("wait 1", "ads close");
        DieAfterAGoodRound(190);
        Run("wait 1.1");
        Assert.Null(Host.Find<Button>("ReviveWatchAd"));
        Run("wait 1");

        // An ad closed early revives nothing; closing the popup goes on to the menu 2 s later.
        DieAfterAGoodRound();
        Run("wait 1.1", "click ReviveWatchAd", "wait 0.5");
        Assert.True(Player.isDead);
        Assert.Contains("canvas: Game", Run("click ReviveClose", "wait 1.9", "show"));
        var menu = Run("wait 0.2", "show");
        Assert.Contains("canvas: Main", menu);
        Assert.DoesNotContain("ReviveClose", menu);
    }

    [Fact]
    public void StartBiggerRespawnsWithExtraShipsAndComesBackAfterItsGaps()
    {
        Start();
        Run("ads finish");
        Play();
        KilledByAFleet();
        var bigger = Run("wait 2.1", "click StartBigger", "wait 1", "show");
        Assert.Contains("AdManager: rewarded ad shown for BigButton, CLOSE_FINISHED", bigger);
        Assert.Contains("AD_StartBigger", bigger);
        Assert.Contains("ships " + (Values.instance.InitialShipCountInAFleet + Values.instance.StartBiggerShipCount) + " ", bigger);

        // StartBiggerShowGaps {1, 2, 3}: after the first ad one death passes without the offer,
        // after the second (closed early: no bigger start, the plain Play back) two.
        Assert.Equal(new[] { 1, 2, 3 }, Values.instance.StartBiggerShowGaps);
        Run("ads close");
        var offers = "";
        for (int round = 0; round < 4; round++)
        {
            KilledByAFleet();
            bool offered = Run("wait 2.1", "show").Contains("StartBigger");
            offers += offered ? "O" : "-";
            if (offered)
            {
                var closed = Run("click StartBigger", "wait 1", "show");
                Assert.Contains("canvas: Main", closed);
                Assert.NotNull(Host.Find<Button>("Play"));
            }
            Play();
        }
        Assert.Equal("-O--", offers);
    }

    [Fact]
    public void TryASkinStartsARoundWithItFreeWithoutAnAdElseAfterAFinishedAd()
    {
        Start();
        Run("click Play", "wait 1");
        KilledByAFleet();
        Run("wait 2.1", "click Skins");
        var free = Run("click Try2", "wait 8", "show");
        Assert.Contains("UI_Popup_TrySkin_Scorer", free);
        Assert.Contains("AD_Start_TrySkinFree", free);
        Assert.Contains("canvas: Game", free);
        Assert.Equal(2, Player.SkinIndexx);
        Assert.Equal(GameManager.instance.ShipStore.shipTypes[2].shipSprite, Player.fh.shipsList[0].spriteRenderer.sprite);
        KilledByAFleet();
        Assert.Equal(0, Player.SkinIndexx);

        Run("wait 2.1", "ads close", "click Skins");
        var closed = Run("click Try3", "wait 8", "show");
        Assert.Contains("AdManager: rewarded ad shown for TrySkin, CLOSE_ABORTED", closed);
        Assert.Contains("canvas: Skin", closed);
        Assert.True(Player.isDead);

        var watched = Run("ads finish", "click Try3", "wait 8", "show");
        Assert.Contains("AdManager: rewarded ad shown for TrySkin, CLOSE_FINISHED", watched);
        Assert.Contains("AD_Start_TrySkinAds", watched);
        Assert.False(Player.isDead);
        Assert.Equal(3, Player.SkinIndexx);
    }

    [Fact]
    public void BannerMovesTheControlsAndTheNotifierAndBack()
    {
        Start();
        Run("click Play", "wait 1");
        var notifier = Player.notifier.GetComponent<UINotifier>();
        Assert.Contains("AutoShoot (0.0, -172.5), AutoAdd (0.0, -172.5), CoolDown (0.0, -132.5), NormalMessage (0.0, -85.0), WarningMessage (0.0, -705.0), DangerMessage (0.0, -705.0)", Run("banner 1", "show"));
        Assert.Equal(35, notifier.normalMessage.title.fontSize);
        var plain = Run("banner 0", "show");
        Assert.Contains("AutoShoot (0.0, -70.0), AutoAdd (0.0, -70.0), CoolDown (0.0, -30.0), NormalMessage (0.0, 0.0), WarningMessage (0.0, 0.0), DangerMessage (0.0, 0.0)", plain);
        Assert.Equal(48, notifier.normalMessage.title.fontSize);
        Assert.Equal(plain, Run("banner 2", "show"));
    }
}
