/*
 * Drives the game through typed commands on the host and checks app-level behaviour: settings kept
 * across a second Start, the share and rate links, session counting on resume, the cross-promotion
 * button, icon cache and test panel, scene reload, direction clicks, material tinting and the AES
 * round trip. Most tests begin with StartReturning so the main canvas is up. They then assert on
 * the text Run returns, on objects found through Host.Find, or on PlayerPrefs. The test that
 * changes Application.identifier restores it in finally.
 */
using System;
using System.Linq;
using System.Reflection;
using DalraVo.Security;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Settings, sharing, sessions, cross promotion and the small parts.</summary>
public class AppTests : GameTest
{
    /// <summary>
    /// PlayerPrefs key where the cross-promotion icon is cached; one test checks that the download
    /// was stored there, and another preloads it before the start.
    /// </summary>
    const string IconKey = "spacerace-icon-spacerace-icon-1";

    /// <summary>
    /// Every kept setting is changed in one session, then Start runs again on the same prefs file
    /// with a new host, so whatever survives came from what the game saved.
    /// </summary>
    [Fact]
    public void SettingsAreKeptForTheNextStart()
    {
        StartReturning();
        // Two frames let the skins page build before NextColor is clicked; SkinPlay starts a
        // round, so the two toggles are flipped in-game and must read AutoShoot on, AutoAdd off
        // after the restart.
        Run("type PlayerName Ace", "click SwitchPad", "click Skins", "frames 2", "click NextColor",
            "click SkinPlay", "wait 1", "toggle AutoShoot", "toggle AutoAdd");

        // Nothing is typed after this second launch, so every value checked below was read back
        // from storage.
        Start();
        Assert.Contains("SwitchPadText=Dynamic", Run("show"));
        Assert.True(GameManager.instance.DynamicPad.activeSelf);
        Assert.False(GameManager.instance.StaticPad.activeSelf);
        Assert.Equal("Ace", Host.Find<InputField>("PlayerName").text);
        // colorList[1] is the colour the single NextColor click left selected.
        Assert.Equal(GameManager.instance.colorList[1], ColorSelection.Instance.ColorBox.color);
        var round = Run("click Play", "wait 1", "show");
        Assert.Contains("toggles: AutoShoot on, AutoAdd off", round);
        Assert.Contains("player: Ace at", round);
        // The stored colour reaches the fleet once a round starts, not only the menu's colour box.
        Assert.Equal(GameManager.instance.colorList[1], PlayerFleet.Instance.playerColor);
    }

    [Fact]
    public void ShareTheGameAndOpenTheRatePage()
    {
        StartReturning();
        // Both clicks run before the output is read, so one string holds the share text and the
        // OpenURL line; the rate link is built from Application.identifier.
        var shown = Run("click Share", "click Rate");
        Assert.Contains("Share: Check out this game that I have just found!", shown);
        Assert.Contains("[OpenURL] market://details?id=" + Application.identifier, shown);
    }

    [Fact]
    public void PauseOfAMinuteIsANewSession()
    {
        StartReturning();
        // watchAdClickCount is private, so it is set and read through reflection; it is seeded
        // with 2 to see whether a new session clears it.
        var gaps = typeof(PlayerFleet).GetField("watchAdClickCount", BindingFlags.Instance | BindingFlags.NonPublic);
        gaps.SetValue(PlayerFleet.Instance, 2);
        // Resumed after 59 s: no REQUEST line, the count stays 1 and the counter stays 2, so no
        // new session began.
        Assert.DoesNotContain("REQUEST", Run("pause", "resume 59", "frames 2"));
        Assert.Equal(1, PlayerPrefs.GetInt("AppSessionCount"));
        Assert.Equal(2, gaps.GetValue(PlayerFleet.Instance));

        // Resumed after 60 s: a request goes out, AppSessionCount becomes 2 and the counter drops
        // to 0, which puts the session boundary at exactly a minute.
        Assert.Contains("CrossPromotionServer: REQUEST", Run("pause", "resume 60", "frames 2"));
        Assert.Equal(2, PlayerPrefs.GetInt("AppSessionCount"));
        Assert.Equal(0, gaps.GetValue(PlayerFleet.Instance));
    }

    [Fact]
    public void OnlyLeavingOnTheSkinsScreenHidesTheNewBanners()
    {
        // Reads skin item 9's New banner; it is a local function so that each check looks at the
        // objects built by the latest Start.
        bool NewShown() => SkinCollection.Instance.skinItems[9].NewBanner.activeSelf;
        Start();
        // The first launch is quit at once, and the returning start after it still shows the
        // banner.
        Run("pause", "quit");
        StartReturning();
        Assert.True(NewShown());
        // The skins page is opened and closed, then the game is quit from the menu: the banner
        // survives this.
        Run("click Skins", "frames 2", "click SkinClose", "frames 2", "pause", "quit");
        Start();
        Assert.True(NewShown());
        // Quitting with the skins page still open is the one path that hides the banner at the
        // next start.
        Run("click Skins", "frames 2", "quit");
        Start();
        Assert.False(NewShown());
    }

    [Fact]
    public void CampaignIconIsCachedAndTheButtonSlidesInAndSendsTheClick()
    {
        StartReturning();
        Run("wait 1");
        // An x of 22 is where the button rests after sliding in; when no campaign loads it stays
        // at -200.
        var button = (RectTransform)Host.Find<Button>("CrossPromo").transform;
        Assert.Equal(22, button.anchoredPosition.x);
        Assert.NotNull(Host.Find<Image>("AppIcon").sprite);
        Assert.True(PlayerPrefs.HasKey(IconKey));
        // The startup request is the last server action; after the click the last one is a CLICK
        // whose JSON carries req_id.
        Assert.Equal("REQUEST", Host.Server.Actions.Last().Type);

        var click = Run("click CrossPromo", "wait 1");
        Assert.Equal("CLICK", Host.Server.Actions.Last().Type);
        Assert.Contains("\"req_id\"", Host.Server.Actions.Last().Json);
        Assert.Contains("[OpenURL] http://play.google.com/store/apps/details?id=com.example.spacerace", click);
    }

    [Fact]
    public void NoCampaignForTheAppLeavesTheButtonOut()
    {
        // Setting the identifier before the start makes the request go out under that bundle id,
        // which the server answers with NO_FILL.
        Application.identifier = "com.example.nocampaign";
        try
        {
            Assert.Contains("REQUEST from com.example.nocampaign -> NO_FILL", StartReturning());
            Run("wait 1");
            Assert.False(DalraVo.Crosspromotion.CrossPromotionHandler.Instance.IsAdLoaded());
            // The button keeps its off-screen x of -200 because no ad was loaded to slide it in.
            Assert.Equal(-200, ((RectTransform)Host.Find<Button>("CrossPromo").transform).anchoredPosition.x);
        }
        finally { Application.identifier = "com.example.fleetbattle"; }
    }

    [Fact]
    public void OfflineTheNewSessionsRequestWaitsForTheNetwork()
    {
        StartReturning();
        // With the network off, the 60 s resume that starts a new session prints no REQUEST, even
        // after a second; turning the network on sends it within two frames, so the request waits
        // instead of being lost.
        Assert.DoesNotContain("REQUEST", Run("pause", "net off", "resume 60", "wait 1"));
        Assert.Contains("CrossPromotionServer: REQUEST", Run("net on", "frames 2"));
    }

    [Fact]
    public void CachedIconIsUsedInsteadOfADownload()
    {
        // An 8x8 PNG is stored as Base64 under IconKey before the start; a sprite width of 8 shows
        // the icon was decoded from the cache.
        PlayerPrefs.SetString(IconKey, Convert.ToBase64String(new Texture2D(8, 8).EncodeToPNG()));
        StartReturning();
        Run("wait 1");
        Assert.Equal(8, Host.Find<Image>("AppIcon").sprite.texture.width);
    }

    [Fact]
    public void ReloadBuildsTheSceneAgain()
    {
        StartReturning();
        var before = GameManager.instance;
        // After Reload, GameManager.instance must be a new object, the main canvas must be back,
        // and no exception may be printed.
        var reload = Run("click Reload", "frames 2", "wait 1", "show");
        Assert.NotSame(before, GameManager.instance);
        Assert.Contains("canvas: Main", reload);
        Assert.DoesNotContain("Exception", reload);
        // The fan buttons of the scene torn down take no part: a social skin opened on the skins page
        // moves the rotation once.
        Assert.DoesNotContain("Exception", Run("click Skins", "frames 2", "click Open11", "wait 1"));
        Assert.Equal("Instagram", PlayerPrefs.GetString("CurrentButton"));
    }

    [Fact]
    public void DirectionClicksAreRaised()
    {
        StartReturning();
        // One Run call plays a round and then clicks Direction0 to Direction5.
        var printed = Run(new[] { "click Play", "wait 1" }.Concat(Enumerable.Range(0, 6).Select(i => "click Direction" + i)).ToArray());
        // The printed lines starting with "direction " must read 0 to 5 in click order, with none
        // lost or repeated.
        Assert.Equal(Enumerable.Range(0, 6).Select(i => "direction " + i), printed.Split('\n').Where(l => l.StartsWith("direction ")));
    }

    [Fact]
    public void CrossTestPanelSendsTheTypedRequestAndLogsTheResponse()
    {
        StartReturning();
        // Right after the start, ResultText already holds a 200 response.
        Assert.Contains("RESPONSE\ncode : 200", Host.Find<Text>("ResultText").text);
        // Fills every field of the test panel: the IP is the host:port authority of the server's
        // root URL, followed by bundle id, OS, ad id, session id, key and secret; it then clicks
        // Send and waits a second for the reply.
        string Send(string bundleId, string key) => Run("type IPInput " + new Uri(Host.Server.RootUrl).Authority, "type BundleIdInput " + bundleId,
            "type OSInput iOS", "type AdvertisementIdInput ad-7", "type SessionIdInput 42", "type KeyInput " + key,
            "type SecretInput examplecrosspromosecret000000001", "click Send", "wait 1");
        // An unknown bundle id gets NO_FILL and leaves no ad loaded; the game's own bundle id gets
        // FILL and loads one.
        Assert.Contains("REQUEST from com.example.other -> NO_FILL", Send("com.example.other", "examplecrosspromoapikey000000001"));
        Assert.False(DalraVo.Crosspromotion.CrossPromotionHandler.Instance.IsAdLoaded());
        Assert.Contains("REQUEST from com.example.fleetbattle -> FILL", Send("com.example.fleetbattle", "examplecrosspromoapikey000000001"));
        Assert.True(DalraVo.Crosspromotion.CrossPromotionHandler.Instance.IsAdLoaded());
        var log = Host.Find<Text>("ResultText").text;
        // The log echoes the request JSON with the typed values, with session_id written as a
        // number.
        foreach (var v in new[] { "\"platform\": \"iOS\"", "\"advertising_id\": \"ad-7\"", "\"bundle_id\": \"com.example.fleetbattle\"", "\"session_id\": 42", "RESPONSE\ncode : 200" })
            Assert.Contains(v, log);
        // A wrong key gets a 401, written into the same ResultText.
        Send("com.example.fleetbattle", "wrongkey");
        Assert.Contains("RESPONSE\ncode : 401", Host.Find<Text>("ResultText").text);
    }

    [Fact]
    public void TestTintsACopyOfItsMaterialRed()
    {
        StartReturning();
        // TestImage's material is red while SwitchPadImage holds a different material that is
        // still white, so the tint went onto a copy and not onto a shared material.
        var tinted = Host.Find<Image>("TestImage").material;
        Assert.Equal(Color.red, tinted.color);
        Assert.NotSame(Host.Find<Image>("SwitchPadImage").material, tinted);
        Assert.Equal(Color.white, Host.Find<Image>("SwitchPadImage").material.color);
    }

    [Fact]
    public void SecurityDecryptsWhatItEncrypts()
    {
        const string key = "0123456789abcdef0123456789abcdef", text = "{\"type\":\"REQUEST\"}";
        // Encryption must change the text, and decryption with the same key must return it.
        var cipher = DalraVoSecurity.EncryptStringAES(text, key);
        Assert.NotEqual(text, cipher);
        Assert.Equal(text, DalraVoSecurity.DecryptStringAES(cipher, key));
        // Decrypting with another key of the same length must throw ArgumentException.
        Assert.Throws<ArgumentException>(() => DalraVoSecurity.DecryptStringAES(cipher, "fedcba9876543210fedcba9876543210"));
    }
}
