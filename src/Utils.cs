/*
 * A Unity singleton component that opens social pages, tracks launch counts and builds the store
 * links. Each public Open...Page method starts a coroutine, guarded by a per-network flag, that
 * tries an app link and falls back to a web address after one second. OnApplicationPause raises
 * the leftApp flags when the game is paused, which tells a waiting coroutine that the app link
 * took the player away. Start builds both store URLs from the bundle identifier and increments
 * both session counters. A resume after at least 60 seconds away increments only SessionCount.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Utils : MonoBehaviour
{
    public delegate void SessionEvent();
    public delegate void NewSessionEvent();


    private static string storePageURL;
    private static string storePageURLRate;
    /// <summary>
    /// Written when the game pauses and compared with the time on resume to measure how long the
    /// player was away.
    /// </summary>
    private DateTime pauseTime;
    private bool leftApp;
    /// <summary>
    /// Shared by the Twitter, YouTube and Instagram routines, while leftApp belongs only to the
    /// Facebook routine.
    /// </summary>
    private bool leftApp2;
    /// <summary>
    /// These four flags keep repeated taps within the one-second window from starting a second
    /// routine for the same network.
    /// </summary>
    private bool facebookPageOppening;
    private bool twitterOppening;
    private bool youtubeOppening;
    private bool instagramOppening;
    /// <summary>
    /// Stays false until Start runs, so a resume that arrives earlier cannot count a session.
    /// </summary>
    private bool started;

    public enum UIScreens
    {
        None,
        MenuScreen,
        GameScreen,
        CongratsScreen,
        SkinScreen
    }


    /// <summary>
    /// Raised after each write to the matching counter, and only when at least one handler is
    /// attached.
    /// </summary>
    public static event SessionEvent OnSessionCountChanged;
    public static event NewSessionEvent OnNewSessionCountChanged;

    /// <summary>
    /// Both store URLs are null until Start has run.
    /// </summary>
    public static string StorePageURL
    {
        get { return storePageURL; }
    }
    public static string StorePageURLRate
    {
        get { return storePageURLRate; }
    }

    IEnumerator OpenFacebookPageRoutine()
    {
        facebookPageOppening = true;
        leftApp = false;
        Application.OpenURL("fb://page/000000000000000");
        // If the app link opens another app, the game pauses and leftApp becomes true before this
        // wait ends, so the web fallback is skipped; otherwise the web page is opened.
        yield return new WaitForSeconds(1f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/examplestudio/");
        }
        facebookPageOppening = false;
    }
    IEnumerator OpenTwitterPageRoutine()
    {
        twitterOppening = true;
        leftApp2 = false;
        Application.OpenURL("twitter://user?screen_name=examplestudio");
        yield return new WaitForSeconds(1f);
        if (leftApp2)
        {
            leftApp2 = false;
        }
        else
        {
            Application.OpenURL("https://www.twitter.com/examplestudio/");
        }
        twitterOppening = false;
    }
    IEnumerator OpenYoutubePageRoutine()
    {
        youtubeOppening = true;
        leftApp2 = false;
        Application.OpenURL("https://youtube.com/examplestudio");
        yield return new WaitForSeconds(1f);
        if (leftApp2)
        {
            leftApp2 = false;
        }
        else
        {
            Application.OpenURL("https://www.youtube.com/examplestudio");
        }
        youtubeOppening = false;
    }
    IEnumerator OpenInstagramPageRoutine()
    {
        instagramOppening = true;
        leftApp2 = false;
        Application.OpenURL("instagram://user?username=example.studio");
        yield return new WaitForSeconds(1f);
        if (leftApp2)
        {
            leftApp2 = false;
        }
        else
        {
            Application.OpenURL("https://www.instagram.com/example.studio");
        }
        instagramOppening = false;
    }

    public void OpenFacebookPage(bool fromSkinPage = false)
    {
        if (!facebookPageOppening)
        {
            StartCoroutine(OpenFacebookPageRoutine());
        }
        // BeAFan is notified on every click, even when a routine is already running; the analytics
        // event is logged only for clicks that do not come from the skin page.
        BeAFan.instance.BeAFanClicked(fromSkinPage);
        if (!fromSkinPage)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(GameManager.gameanalyticsMMFacebookShare);
        }
        
    }
    public void OpenTwitterPage(bool fromSkinPage = false)
    {
        if (!twitterOppening)
        {
            StartCoroutine(OpenTwitterPageRoutine());
        }
        BeAFan.instance.FollowOnTwitterClicked(fromSkinPage);
        if (!fromSkinPage)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(GameManager.gameanalyticsMMTwitterShare);
        }
    }
    public void OpenYoutubePage(bool fromSkinPage = false)
    {
        if (!youtubeOppening)
        {
            StartCoroutine(OpenYoutubePageRoutine());
        }
        BeAFan.instance.FollowOnYoutubeClicked(fromSkinPage);
        if (!fromSkinPage)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(GameManager.gameanalyticsMMYoutubeShare);
        }
    }
    public void OpenInstagramPage(bool fromSkinPage = false)
    {
        if (!instagramOppening)
        {
            StartCoroutine(OpenInstagramPageRoutine());
        }
        BeAFan.instance.FollowOnInstagramClicked(fromSkinPage);
        if (!fromSkinPage)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(GameManager.gameanalyticsMMInstagramShare);
        }
    }


    void Awake()
    {
        // The first instance is kept, and any later copy destroys its GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        Application.targetFrameRate = 60;
    }

    public static Utils instance;

    void Start()
    {
        storePageURL = "http://play.google.com/store/apps/details?id=" + Application.identifier;
        storePageURLRate = "market://details?id=" + Application.identifier;

        started = true;

        // Each launch adds one to both stored counts, so a stored 4 becomes 5 and the matching
        // event fires.
        SessionCount++;
        NewSessionCount++;
    }

    public int SessionCount
    {
        // Read from PlayerPrefs with a default of 0; the private setter means only this class can
        // change the count.
        get { return PlayerPrefs.GetInt("AppSessionCount", 0); }
        private set
        {
            PlayerPrefs.SetInt("AppSessionCount", value);
            if (OnSessionCountChanged != null)
                OnSessionCountChanged();
        }
    }
    public int NewSessionCount
    {
        get { return PlayerPrefs.GetInt("NewAppSessionCount", 0); }
        private set
        {
            PlayerPrefs.SetInt("NewAppSessionCount", value);
            if (OnNewSessionCountChanged != null)
                OnNewSessionCountChanged();
        }
    }

    protected static string GetVersion
    {
        get { return Application.version; }
    }


    /// <summary>
    /// Every enum value starts as a key set to false, so a lookup for any screen finds an entry.
    /// </summary>
    public Dictionary<UIScreens, bool> UIScreensEnableCheck = new Dictionary<UIScreens, bool>()
     {
                {UIScreens.None, false},
                {UIScreens.MenuScreen, false},
                {UIScreens.GameScreen, false},
                {UIScreens.CongratsScreen, false},
                {UIScreens.SkinScreen, false}
     };

    public static bool SkinMenuCheck
    {
        // The key includes the app version, so the flag reads as false again after a version
        // change; for version 1.2 the key is SkinMenuCheck_1.2.
        get { return PlayerPrefs.GetInt("SkinMenuCheck_" + GetVersion, 0) == 1; }
        set { PlayerPrefs.SetInt("SkinMenuCheck_" + GetVersion, value ? 1 : 0); }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // Both flags are raised here so that any social routine still waiting sees that the
            // player left the game.
            pauseTime = DateTime.Now;
            leftApp = true;
            leftApp2 = true;
        }
        else if (!paused)
        {
            // Being away 90 seconds adds one to SessionCount, but 30 seconds adds nothing;
            // NewSessionCount changes only in Start.
            if ((DateTime.Now - pauseTime).TotalSeconds >= 60 && started)
            {
                SessionCount++;
            }
        }
    }

    public void ShareGame()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(GameManager.gameanalyticsShare);
        // The text and the link are passed separately to the share utility.
        UM_ShareUtility.ShareMedia("Check out this game that I have just found! #shootersio ", "http://game.example");
    }
    public void ShareGame(string text, string skinImage)
    {
    }

    public void OpenRatePage()
    {
        Application.OpenURL(storePageURLRate);
    }
}
