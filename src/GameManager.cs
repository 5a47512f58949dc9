/*
 * Acts as the scene's central game controller: it loads and saves player settings and end-of-game
 * statistics through PlayerPrefs, shows them in the UI, and sends matching GameAnalytics design
 * events. Awake builds ship sprites, picks the saved controller pad, prepares the screenshot
 * button slide and the nickname list, then loads stats. PlayerBorn and PlayerDeath flip
 * isPlayerDead, move the screenshot button and raise the static OnGameStart and OnGameEnd events.
 * A respawn purge request is stored and carried out on the next FixedUpdate, and UpdateStats
 * writes a finished session and refreshes the cached values through GetStats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using System;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Signature shared by OnGameStart and OnGameEnd: no arguments and no return value.
    /// </summary>
    public delegate void GameActions();
    public static event GameActions OnGameStart;
    public static event GameActions OnGameEnd;

    /// <summary>
    /// Written by every Awake, so Instance returns whichever GameManager woke last, while the
    /// separate instance field below keeps the first one.
    /// </summary>
    private static GameManager _instance = null;
    public static GameManager Instance { get {return _instance; } }

    [Space(20)]
    public GameObject GameAnalyticsObj;
    [Space(20)]
    public GameObject StaticPad;
    public GameObject DynamicPad;
    
    public PlayerFleet playerFleet;
    public Camera cam;
    /// <summary>
    /// Delay in seconds, cached in wfbm during Awake, between PlayerBorn and the start of the
    /// screenshot button slide.
    /// </summary>
    public float secondsUntilScreeonshotButtonPopsUp;

    /// <summary>
    /// Set to -1 in Awake, which stands for no finger on the left pad.
    /// </summary>
    [HideInInspector] public int leftPadFingerId;

    public List<Color> skinColors;
    public List<string> names;
    public static GameManager instance;

    #region  End of Game Stats

    /// <summary>
    /// The last and best values are cached copies of PlayerPrefs and are only refreshed by
    /// GetStats, so they lag behind until it runs.
    /// </summary>
    public int lastScore;
    public int lastKills;

    public int bestScore;
    public int bestKills;

    public int lastShipsDestroyed;
    public int bestShipsDestroyed;

    public int lastMaxFleetSize;
    public int bestMaxFleetSize;

    public float lastSessionTime;
    public float bestSessionTime;

    /// <summary>
    /// Running totals that UpdateStats adds each session to; playSessionCount is incremented in
    /// prefs by PlayerStartGameAnalytics and only reaches this field on the next GetStats.
    /// </summary>
    public int totalKills;
    public int totalShipsDestroyed;
    public float totalPlayTime;
    public int playSessionCount;

    private const string gameAnalyticsSessionScore = "GD_PlaySession_Score";
    private const string gameAnalyticsSessionKills = "GD_PlaySession_Kills";
    private const string gameAnalyticsSessionShipKills = "GD_PlaySession_ShipDestroys";
    private const string gameAnalyticsSessionMaxFleetSize = "GD_PlaySession_MaxFleetSize";
    private const string gameAnalyticsSessionPlayTime = "GD_PlaySession_Length";
    
    private const string gameAnalyticsAutoShootTurnedOn = "UI_GP_AutoShoot_ON";
    private const string gameAnalyticsAutoShootTurnedOff = "UI_GP_AutoShoot_OFF";
    private const string gameAnalyticsAutoAddShipTurnedOn = "UI_GP_AutoGrow_ON";
    private const string gameAnalyticsAutoAddShipTurnedOff = "UI_GP_AutoGrow_OFF";
    private const string gameAnalyticsAdShort = "AD_Interstitial";
    public const string gameAnalyticsAdBig = "AD_StartBigger";
    public const string gameAnalyticsAdTrySkinFree = "AD_Start_TrySkinFree";
    public const string gameAnalyticsAdTrySkinAds = "AD_Start_TrySkinAds";
    public const string gameAnalyticsAdRevive = "AD_Start_Revive";
    public const string gameanalyticsLeaderboard = "UI_Button_MM_Leaderboard";
    public const string gameanalyticsShare = "UI_Button_MM_Share";
    public const string gameanalyticsMMTwitterShare = "UI_Button_MM_TwitterShare";
    public const string gameanalyticsMMFacebookShare = "UI_Button_MM_FacebookShare";
    public const string gameanalyticsMMYoutubeShare = "UI_Button_MM_YoutubeShare";
    public const string gameanalyticsMMInstagramShare = "UI_Button_MM_InstagramShare";
    public const string gameAnalyticsControllerDynamic = "UI_Button_MM_ControllerDynamic";
    public const string gameAnalyticsControllerStatic = "UI_Button_MM_ControllerStatic";
    public const string gameAnalyticsTwitterShare = "UI_Button_SS_TwitterShare";
    public const string gameAnalyicsScreenshot = "UI_Button_GP_Screenshot";
    public const string gameanalyticsBackButton = "APP_HardwareBack";
    public const string gameanalyticsAppQuit = "APP_Quit";
    
    #endregion

    #region Local player data retrieved
    /// <summary>
    /// Reads and writes PlayerPrefs on every access, so nothing is cached. An unset key reads as
    /// off.
    /// </summary>
    public bool AutoShoot
    {
        set
        {
            // Holds the value before the write. Comparing it with a fresh read afterwards sends an
            // analytics event only on a real change: stored off and set to true sends the ON
            // event, while setting true again sends nothing.
            bool changed = AutoShoot;
            PlayerPrefs.SetInt(prefsAutoShoot, value ? 1 : 0);
            if (changed != this.AutoShoot)
            {
                AutoShootGameAnalytics(this.AutoShoot);
            }
        }
        get
        {
            return PlayerPrefs.GetInt(prefsAutoShoot, 0) == 1;
        }
    }
    /// <summary>
    /// Same pattern as AutoShoot, except that an unset key defaults to 1, so auto add starts
    /// switched on.
    /// </summary>
    public bool AutoAdd
    {
        set
        {
            bool changed = AutoAdd;
            PlayerPrefs.SetInt(prefsAutoAdd, value ? 1 : 0);
            if(changed != this.AutoAdd)
            {
                AutoAddShipGameAnalytics(this.AutoAdd);
            }
        }
        get 
        { 
            return PlayerPrefs.GetInt(prefsAutoAdd, 1) == 1;
        }
    }
    public string PlayerName
    {
        set
        {
            PlayerPrefs.SetString(prefPlayerName, value);
        }
        get
        {
            // The fallback name is returned until a name has been stored.
            return PlayerPrefs.GetString(prefPlayerName, "shooters.io");
        }
    }
    
    public const string prefsAutoShoot = "Auto Shoot";

    public const string prefsAutoAdd = "Auto Add";

    public const string prefPlayerName = "Player Name";

    public const string prefsLastScore = "Last Score";

    public const string prefsLastKills = "Last Kills";

    public const string prefsBestScore = "Best Score";

    public const string prefsBestKills = "Best Kills";

    public const string prefsLastShipsDestroyed = "Last Ships Destroyed";

    public const string prefsBestShipsDestroyed = "Best Ships Destroyed";

    public const string prefsLastMaxShipCount = "Last Maximum Ship Count";

    public const string prefsBestMaxShipCount = "Best Maximum Ship Count";

    public const string prefsLastSessionTime = "Last Session Time";

    public const string prefsBestSessionTime = "Best Session Time";

    public const string prefsTotalPlayTime = "Total Play Time";

    public const string prefsTotalKills = "Total Kills";

    public const string prefsTotalShipsDestroyed = "Total Ships Destroyed";

    public const string prefsTotalSessionCount = "Play Session Count";

    public const string prefsNoAds = "No Ads";

    public const string prefsColor = "Player Color";

    private const string prefsControllerType = "Controller Type";

    #endregion
    #region Store Data Retrieved

    public ShipStore ShipStore;

    /// <summary>
    /// Both store indices use raw keys and default to 0 when nothing has been saved yet.
    /// </summary>
    public int SelectedItemIndex { get { return PlayerPrefs.GetInt("SelectedItemIndex", 0); } set { PlayerPrefs.SetInt("SelectedItemIndex", value);} }
    public int SelectedSkinIndex { get { return PlayerPrefs.GetInt("SelectedSkinIndex", 0); } set { PlayerPrefs.SetInt("SelectedSkinIndex", value);} }

    /// <summary>
    /// Static PlayerPrefs wrappers. "None" is returned when no date has been stored, and the streak
    /// starts at 1.
    /// </summary>
    public static string LastDailyPlayDate { get { return PlayerPrefs.GetString("LastDailyPlayDate", "None"); } set { PlayerPrefs.SetString("LastDailyPlayDate", value); } }
    public static int ConsecutiveDailyPlay { get { return PlayerPrefs.GetInt("ConsecutiveDailyPlay", 1);} set { PlayerPrefs.SetInt("ConsecutiveDailyPlay", value); } }

    #endregion

    #region  UI Elements to be Updates

    public TextMeshProUGUI lastScoreText;
    public TextMeshProUGUI lastKillText;
    public TextMeshProUGUI bestScoreText;
    public TextMeshProUGUI bestKillText;
    public TextMeshProUGUI lastShipsDestroyedText;
    public TextMeshProUGUI bestShipsDestroyedText;
    public TextMeshProUGUI lastFleetSizeText;
    public TextMeshProUGUI bestFleetSizeText;
    public TextMeshProUGUI lastSurvivalTimeText;
    public TextMeshProUGUI bestSurvivalTimeText;
    public TextMeshProUGUI switchPadText;
    public Image switchPadImage;
    public Sprite StaticPadImage;
    public Sprite DynamicPadImage;
    public RectTransform screenshotButton;
    
    /// <summary>
    /// Screenshot button resting and slid-in anchored positions, computed in Awake from the
    /// button's layout.
    /// </summary>
    [HideInInspector] public Vector2 starting, ending;
    /// <summary>
    /// Horizontal offset in UI units subtracted from the resting x to get the slid-in position.
    /// </summary>
    public float deltaXForScreenShotbutton;
    #endregion
    #region Instance Variables
    public int playerScore;
    public AIFleetSpace afs;
    public AstroidSpace astroidSpace;
    public BulletSpace bs;
    /// <summary>
    /// Set by PurgeAIsAndSpawnAstroidsAroundPlayerRespawn and cleared by FixedUpdate once the purge
    /// has run.
    /// </summary>
    bool shouldPurge;
    /// <summary>
    /// True until PlayerBorn. Perception reads it to decide whether AI can target the player fleet.
    /// </summary>
    public bool isPlayerDead;
    public float playSessionTimeStart;
    public bool screenShotTaken;
    #endregion
    #region Unity Functions

    void Awake()
    {
        // The assignment is unconditional, so Instance points to this object even when it is the
        // duplicate destroyed just below.
        _instance = this;

        if (GameManager.instance == null)
        {
            GameManager.instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // Every ship type has its textures turned into sprites here, before Start or any store UI
        // uses them.
        for(int i = 0, tempCount = ShipStore.shipTypes.Count; i < tempCount; i++)
        {
            ShipStore.shipTypes[i].CreateTexture2Sprites();
        }

        // Controller type 0 or unset means the static pad and 1 the dynamic pad. ActivatePad also
        // rewrites the pref and sends its analytics event on each launch.
        if (PlayerPrefs.GetInt(prefsControllerType, 0) == 0)
        {
            //is Static
            ActivatePad(true);
        }
        else
        {
            //isDynamic
            ActivatePad(false);
        }
        starting = screenshotButton.anchoredPosition;
        // Only x changes. For example, a resting position of (200, 50) with a delta of 150 gives
        // an ending of (50, 50).
        ending = new Vector2(starting.x - deltaXForScreenShotbutton, starting.y);
        // Cached once so PlayerBorn does not allocate a new wait object each spawn.
        wfbm = new WaitForSeconds(secondsUntilScreeonshotButtonPopsUp);
        // The game opens with no live player, so targeting and the screenshot slide stay idle
        // until PlayerBorn.
        isPlayerDead = true;
        shouldPurge = false;
        leftPadFingerId = -1;
        colorList.Add(new Color(0.235f, 0.545f, 0.855f)); // blue
        colorList.Add(new Color(1, 0.192f, 0.345f)); // red
        colorList.Add(new Color(0.906f, 0.416f, 0.510f)); //light red
        colorList.Add(new Color(1, 0.776f, 0.243f)); //gold
        colorList.Add(new Color(0.710f, 1f, 0.333f)); //light lime
        colorList.Add(new Color(0.333f, 0.851f, 1)); //light blue
        colorList.Add(new Color(0.322f, 0.757f, 0.153f)); //light green
        colorList.Add(new Color(0.957f, 0.871f, 0.055f)); //light yellow
        colorList.Add(new Color(1, 0, 0.502f)); //pink
        colorList.Add(new Color(1, 0.510f, 0)); //orange
        colorList.Add(new Color(0.047f, 0.482f, 0.365f)); //dark green
        colorList.Add(new Color(0, 1, 0.565f)); //turqoise
        colorList.Add(new Color(0.941f, 1, 0)); //lemon
        // Clears any names assigned in the Inspector and fills the list from the nickNames text
        // resource, one name per line.
        names = new List<string>();
        TextAsset txt = Resources.Load<TextAsset>("nickNames");
        // Splitting on both CR and LF and dropping empty entries means CRLF files and blank lines
        // yield no empty names.
        var linesArray = txt.text.Split(new char[] { '\r', '\n' },System.StringSplitOptions.RemoveEmptyEntries);

        foreach (var line in linesArray)
        {
            names.Add(line);
        }

        playerScore = 0;
        // Must run after the UI text fields are assigned, because GetStats writes to all of them.
        GetStats();
    }

    /// <summary>
    /// Runs after every Awake, so SkinCollection.Instance and UICanvasController.instance are
    /// expected to exist by now.
    /// </summary>
    private void Start()
    {
        SkinCollection.Instance.DailyPlayCalculation();
        SkinCollection.Instance.CheckItems();
        // A non-empty IndexList after the daily and item checks opens the congratulations canvas
        // on launch.
        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            UICanvasController.instance.OpenCongratsCanvas();
        }
    }

    #endregion
    #region Static Functions

    /// <summary>
    /// Rotates a 2D vector counterclockwise by degrees using the standard rotation matrix. For
    /// example, (1, 0) rotated by 90 gives (cos 90, sin 90), which is (0, 1).
    /// </summary>
    public static Vector2 Rotate(Vector2 rotationVector, float degrees)
    {
        float sinus_of_connection_angle = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cosinus_of_connection_angle = Mathf.Cos(degrees * Mathf.Deg2Rad);

        // The original components are copied first, because x is overwritten before y is computed
        // from it.
        float tempX = rotationVector.x;
        float tempY = rotationVector.y;
        rotationVector.x =
          cosinus_of_connection_angle * tempX -
           sinus_of_connection_angle * tempY;
        rotationVector.y =
          sinus_of_connection_angle * tempX +
          cosinus_of_connection_angle * tempY;
        return rotationVector;
    }
    #endregion
    public List<Color> colorList = new List<Color>();
    /// <summary>
    /// wfbm is the cached post-spawn delay and buttonMove is the handle of that pending wait, which
    /// PlayerDeath stops.
    /// </summary>
    WaitForSeconds wfbm;
    Coroutine buttonMove;
    /// <summary>
    /// One WaitForEndOfFrame is reused by every frame of the button slide.
    /// </summary>
    WaitForEndOfFrame wfef = new WaitForEndOfFrame();
    Vector2 purgeCenter;
    #region Prefs

    public void GetStats()
    {
        // A key that was never saved reads as 0, so a first run shows all zeros.
        lastScore = PlayerPrefs.GetInt(prefsLastScore);
        lastKills = PlayerPrefs.GetInt(prefsLastKills);
        bestScore = PlayerPrefs.GetInt(prefsBestScore);
        bestKills = PlayerPrefs.GetInt(prefsBestKills);
        lastShipsDestroyed = PlayerPrefs.GetInt(prefsLastShipsDestroyed);
        bestShipsDestroyed = PlayerPrefs.GetInt(prefsBestShipsDestroyed);
        lastMaxFleetSize = PlayerPrefs.GetInt(prefsLastMaxShipCount);
        bestMaxFleetSize = PlayerPrefs.GetInt(prefsBestMaxShipCount);
        lastSessionTime = PlayerPrefs.GetFloat(prefsLastSessionTime);
        bestSessionTime = PlayerPrefs.GetFloat(prefsBestSessionTime);
        totalPlayTime = PlayerPrefs.GetFloat(prefsTotalPlayTime);
        totalKills = PlayerPrefs.GetInt(prefsTotalKills);
        totalShipsDestroyed = PlayerPrefs.GetInt(prefsTotalShipsDestroyed);
        playSessionCount = PlayerPrefs.GetInt(prefsTotalSessionCount);

        bestScoreText.text = bestScore.ToString();
        bestKillText.text = bestKills.ToString();
        bestShipsDestroyedText.text = bestShipsDestroyed.ToString();
        bestFleetSizeText.text = bestMaxFleetSize.ToString();
        // Session times are floats in seconds and are shown truncated to whole seconds, so 59.9
        // displays as 59.
        bestSurvivalTimeText.text = ((int)bestSessionTime).ToString();
        lastScoreText.text = lastScore.ToString();
        lastKillText.text = lastKills.ToString();
        lastShipsDestroyedText.text = lastShipsDestroyed.ToString();
        lastFleetSizeText.text = lastMaxFleetSize.ToString();
        lastSurvivalTimeText.text = ((int)lastSessionTime).ToString();
    }

    /// <summary>
    /// Saves the last values, adds to totals from the cached fields, reports each value to
    /// analytics, and compares against the cached bests. For example, a cached best score of 120
    /// and a score of 150 stores 150 and submits it. The closing GetStats call reloads the caches
    /// and UI.
    /// </summary>
    public void UpdateStats(int score, int kills, int shipsDestroyedInThisSession, int maxShipCount, float sessionTime)
    {
        PlayerPrefs.SetInt(prefsLastScore, score);
        PlayerPrefs.SetInt(prefsLastKills, kills);
        PlayerPrefs.SetInt(prefsLastShipsDestroyed, shipsDestroyedInThisSession);
        PlayerPrefs.SetInt(prefsLastMaxShipCount, maxShipCount);
        PlayerPrefs.SetFloat(prefsLastSessionTime, sessionTime);
        // Totals are built from the fields that GetStats cached, not from a fresh prefs read.
        PlayerPrefs.SetInt(prefsTotalKills, totalKills + kills);
        PlayerPrefs.SetInt(prefsTotalShipsDestroyed, totalShipsDestroyed + shipsDestroyedInThisSession);
        PlayerPrefs.SetFloat(prefsTotalPlayTime, totalPlayTime + sessionTime);

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsSessionScore, score);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsSessionKills, kills);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsSessionShipKills, shipsDestroyedInThisSession);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsSessionMaxFleetSize, maxShipCount);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsSessionPlayTime, sessionTime);

        // A tie is not a new best, because the comparison is strict.
        if (score > bestScore)
        {
            PlayerPrefs.SetInt(prefsBestScore, score);
            SocialPlatformsManager.instance.SendHighscore(score);
        }

        if (kills > bestKills)
        {
            PlayerPrefs.SetInt(prefsBestKills, kills);
            SocialPlatformsManager.instance.SendBestKill(kills);
        }

        if (shipsDestroyedInThisSession > bestShipsDestroyed)
        {
            PlayerPrefs.SetInt(prefsBestShipsDestroyed, shipsDestroyedInThisSession);
            SocialPlatformsManager.instance.SendShipDestroyed(shipsDestroyedInThisSession);
        }
        // The fleet size record is only saved locally. The other four records are also sent to
        // SocialPlatformsManager.
        if (maxShipCount > bestMaxFleetSize)
        {
            PlayerPrefs.SetInt(prefsBestMaxShipCount, maxShipCount);
        }
        if (sessionTime > bestSessionTime)
        {
            PlayerPrefs.SetFloat(prefsBestSessionTime, sessionTime);
            // The survival time is submitted truncated to whole seconds.
            SocialPlatformsManager.instance.SendSurvivalTime((int)sessionTime);
        }

        GetStats();
    }
    #endregion
    #region Game Analytics

    /// <summary>
    /// Sends one of two fixed design events, chosen by the new state. It is called from the
    /// AutoShoot setter only when the value changes.
    /// </summary>
    public void AutoShootGameAnalytics(bool turnOn)
    {
        if (turnOn)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsAutoShootTurnedOn);
        }
        else
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsAutoShootTurnedOff);
        }
    }

    public void AutoAddShipGameAnalytics(bool turnOn)
    {
        if (turnOn)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsAutoAddShipTurnedOn);
        }
        else
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsAutoAddShipTurnedOff);
        }
    }

    /// <summary>
    /// Does nothing unless an interstitial is loaded, so the ad event is counted only when an ad is
    /// shown.
    /// </summary>
    public void ShowShortAd()
    {
        if (AdManager.Instance.IsInterstitialAdLoaded())
        {
            GetComponent<AdManager>().ShowInterstitialAd();

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsAdShort);
        }
    }

    public void PlayerStartGameAnalytics()
    {
        // Increments the stored session count directly in prefs. The playSessionCount field
        // catches up at the next GetStats.
        PlayerPrefs.SetInt(prefsTotalSessionCount, PlayerPrefs.GetInt(prefsTotalSessionCount)+1);
    }

    #endregion
    #region Feature Functions
    /// <summary>
    /// Only records the request. The actual purge and asteroid fill run on the next FixedUpdate,
    /// and several calls before then collapse into one purge at the last position.
    /// </summary>
    public void PurgeAIsAndSpawnAstroidsAroundPlayerRespawn(Vector2 position)
    {
        shouldPurge = true;
        purgeCenter = position;
    }
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // If the skin screen is open when the app is paused, a static flag is set for the skin
            // menu to read later. OnApplicationQuit does the same on exit.
            if (Utils.instance.UIScreensEnableCheck[Utils.UIScreens.SkinScreen])
            {
                Utils.SkinMenuCheck = true;
            }
        }
    }

    private void OnApplicationQuit()
    {
        if (Utils.instance.UIScreensEnableCheck[Utils.UIScreens.SkinScreen])
        {
            Utils.SkinMenuCheck = true;
        }
    }
    void FixedUpdate()
    {
        if (shouldPurge)
        {
                // Nearby AI fleets are cleared first, then asteroids are placed around the same
                // point, and bullets in the zone are cleared last.
                afs.PurgeAIsInSpawningZone(purgeCenter);
                astroidSpace.FillAstroidsAroundRespawnPoint(purgeCenter);
                bs.PurgeBulletsInSpawningZone(purgeCenter);
            shouldPurge = false;
        }
    }

    /// <summary>
    /// Persists the choice as 0 for static or 1 for dynamic, enables exactly one pad object,
    /// updates the toggle label and sprite, and logs the matching analytics event.
    /// </summary>
    public void ActivatePad(bool isStatic)
    {
        if (isStatic)
        {
            PlayerPrefs.SetInt(prefsControllerType, 0);
            StaticPad.SetActive(true);
            DynamicPad.SetActive(false);
            switchPadText.text = "Static";
            switchPadImage.sprite = StaticPadImage;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsControllerStatic);
        }
        else
        {
            PlayerPrefs.SetInt(prefsControllerType, 1);
            StaticPad.SetActive(false);
            DynamicPad.SetActive(true);
            switchPadText.text = "Dynamic";
            switchPadImage.sprite = DynamicPadImage;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsControllerDynamic);
        }
    }

    /// <summary>
    /// Toggles from the stored pref rather than from which pad object is active.
    /// </summary>
    public void SwitchPad()
    {
        if (PlayerPrefs.GetInt(prefsControllerType, 0) == 0)
        {
            ActivatePad(false);
        }
        else
        {
            ActivatePad(true);
        }
    }

    public void TakeScreenShot()
    {
        // Marks the current life as having a screenshot. PlayerBorn clears the flag.
        screenShotTaken = true;
        CaptureScreenshot.instance.TakeScreenshotWithLogo();
    }

    public void PlayerDeath()
    {
        isPlayerDead = true;
        // Snaps the button back to its resting spot without animation, and drops a slide still waiting.
        if (buttonMove != null) StopCoroutine(buttonMove);
        screenshotButton.anchoredPosition = starting;
        // Events with no subscribers are null, and invoking them would throw, hence the check.
        if(OnGameEnd != null) OnGameEnd();
    }

    public void PlayerBorn()
    {
        isPlayerDead = false;
        screenShotTaken = false;
        // The button is reset to its resting spot before the delayed slide toward ending is queued
        // with a 0.3 second duration.
        screenshotButton.anchoredPosition = starting;
        buttonMove = StartCoroutine(WaitForButtonMove(ending, 0.3f));
        if(OnGameStart != null) OnGameStart();
    }
    

    /// <summary>
    /// Waits secondsUntilScreeonshotButtonPopsUp and then starts the slide in its own coroutine.
    /// </summary>
    IEnumerator WaitForButtonMove(Vector2 end, float seconds)
    {
        yield return wfbm;
        MoveScreenshotButton(end, seconds);
    }

    public void MoveScreenshotButton(Vector2 end, float seconds)
    {
        StartCoroutine(MoveOverSeconds(end, seconds));
    }

    /// <summary>
    /// Lerps from wherever the button is at the start toward end over the given seconds, one step
    /// per frame. With 0.3 seconds and 0.1 second frames, t goes through about 0, 0.33, 0.67 and 1.
    /// </summary>
    IEnumerator MoveOverSeconds(Vector2 end, float seconds)
    {
        float elapsedTime = 0;
        Vector2 startingPos = screenshotButton.anchoredPosition;
        while (elapsedTime <= seconds)
        {
            screenshotButton.anchoredPosition = Vector2.Lerp(startingPos, end, (elapsedTime / seconds));
            elapsedTime += Time.deltaTime;
            yield return wfef;
        }
        // The loop exits once elapsed time passes seconds, often short of t = 1, so the final
        // position is set exactly here.
        screenshotButton.anchoredPosition = end;
    }
    #endregion
}
