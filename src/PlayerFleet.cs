/*
 * Drives the human-controlled fleet: it turns analog-stick input into steering, runs the per-frame
 * formation and border checks while alive, and turns death into the revive, rewarded-ad and
 * respawn flow. Unity calls Awake, OnEnable and Start first, and OnEnable hooks the static input,
 * ad and revive events that the handlers below answer. Death enters DieEvents, which either shows
 * the revive popup or, after AdDelay, picks the plain or ad-backed restart panel. Respawn comes
 * back through DelayRespawn or ReviveRoutine, and both end in RandomRespawn. The isDead flag gates
 * Update, FixedUpdate and ship adding, so nothing moves or grows between death and respawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class PlayerFleet : Fleet
{
    private string loadingMessage = "Locating your fleet...";

    /// <summary>
    /// Set in Awake, so the last fleet to wake becomes Instance.
    /// </summary>
    private static PlayerFleet _instance;

    public delegate void PlayerDeadAction();
    /// <summary>
    /// Raised from AdDelay two seconds after death processing, not at the moment of death.
    /// </summary>
    public static event PlayerDeadAction OnPlayerDead;

    public delegate void PlayerOnBorder(bool onBorder);
    /// <summary>
    /// Raised only when the state changes, and forced to false when the fleet leaves the map or
    /// dies.
    /// </summary>
    public static event PlayerOnBorder OnPlayerOnBorder;

    public delegate void PlayerOutOfMap(bool outOfMap);
    public static event PlayerOutOfMap OnPlayerOutOfMap;

    public bool isDead;
    bool isOnBorder, isOutOfMap;
    /// <summary>
    /// Seconds left outside the map before Die is called; refilled from OutOfMapTimer on respawn
    /// and when the fleet comes back inside.
    /// </summary>
    public float outOfMapCounter;

    public Toggle autoShootToggle;
    public Toggle autoAddToggle;
    public Button addShipButton;
    public GameObject addShipWebGL;
    public GameObject notifier;
    public Button shootButton;
    public GameObject Controller;
    public GameObject screenShotPanel;
    public TMPro.TextMeshProUGUI shipsToBeAddedText;
    public TMPro.TextMeshProUGUI shipsToBeAddedTextWebGL;
    public TextMesh namePlate;
    public GameObject TutorialPopupWebGL;
    public Slider coolDownBar;
    /// <summary>
    /// Largest ship count reached since the last Initialize; reported to the stats on death.
    /// </summary>
    int maxShipCount;
    public GameObject singlePlay, multiplePlay;
    public RevivePopup RevivePopupScript;
    public Button startBiggerButton;
    

    /// <summary>
    /// Deaths still to pass before the start-bigger offer may show again; cleared when the session
    /// count changes.
    /// </summary>
    [SerializeField]
    private int countDownForIncentivizedAd;
    /// <summary>
    /// Number of StartBiggerShowGaps entries used so far; it selects the next gap.
    /// </summary>
    [SerializeField]
    private int watchAdClickCount;
    public int shipsDestroyedInThisSession;

    WaitForSeconds adWfs;

    /// <summary>
    /// Seconds of play at the last death, measured from playSessionTimeStart.
    /// </summary>
    public float gameLenght;

    public static PlayerFleet Instance
    {
        get
        {
            return _instance;
        }
    }

    public SpriteRenderer PlayerSkin;

    Color _c;

    public bool canShowIncentivized;
    bool tutorialShowed;

    /// <summary>
    /// Applies the saved auto-shoot and auto-add settings before the toggle listeners exist, so
    /// setting isOn here cannot call the handlers a second time. The fleet starts marked dead and
    /// stays inert until a respawn clears isDead.
    /// </summary>
    void Start()
    {
        namePlate = fh.transform.GetChild(0).GetComponent<TextMesh>();
        namePlate.GetComponent<MeshRenderer>().sortingOrder = 21;

        adWfs = new WaitForSeconds(2);

        isSleeping = false;
        isAI = false;
        isOnBorder = false;
        isOutOfMap = false;
        isDead = true;
        outOfMapCounter = Values.instance.OutOfMapTimer;

        AutoAddShipToogle(GameManager.instance.AutoAdd);
        AutoShootToogle(GameManager.instance.AutoShoot);

        autoShootToggle.isOn = GameManager.instance.AutoShoot;
        autoAddToggle.isOn = GameManager.instance.AutoAdd;

        autoShootToggle.onValueChanged.AddListener(AutoShootToogle);
        autoAddToggle.onValueChanged.AddListener(AutoAddShipToogle);
        addShipButton.onClick.AddListener(() => AddShipsFromCounter(SkinIndexx));

        addShipWebGL.SetActive(false);
        TutorialPopupWebGL.SetActive(false);

        screenShotPanel.gameObject.SetActive(true);

        // Sends the click event, then shows a loaded rewarded ad or requests one. Either way the
        // panel goes back to the single start button, and the reward arrives later through
        // AdManager_OnIncentivizedAdWatched.
        startBiggerButton.onClick.AddListener(() => 
        {
            AnalyticManager.SendEvent(AnalyticManager.StartBiggerButtonClicked);

            if (AdManager.Instance.IsRewardedAdLoaded())
            {
                AdManager.Instance.ShowRewardedAd(AdManager.RewardedAdFrom.BigButton);
            }
            else
            {
                AdManager.Instance.RequestRewardedAd();
            }

            CloseStartBiggerButton();
        });
    }

    public void CloseStartBiggerButton()
    {
        multiplePlay.SetActive(false);
        singlePlay.SetActive(true);
    }

    /// <summary>
    /// Skin 0 takes its color from the saved color choice and any other skin from its store entry;
    /// the cooldown bar fill is tinted to match. maxShipCount is reset to the starting ship count
    /// only after base.Initialize has built the fleet.
    /// </summary>
    public override void Initialize(Vector2 random)
    {
        if (SkinIndexx == 0)
        {
            playerColor = GameManager.instance.colorList[PlayerPrefs.GetInt(GameManager.prefsColor)];
            coolDownBar.transform.GetChild(1).GetChild(0).GetComponent<Image>().color = playerColor;
        }
        else
        {
            playerColor = GameManager.instance.ShipStore.shipTypes[SkinIndexx].shipColor;
            coolDownBar.transform.GetChild(1).GetChild(0).GetComponent<Image>().color = playerColor;
        }

        name = GameManager.instance.PlayerName;
        fh.transform.GetChild(0).GetComponent<TextMesh>().text = name;
        base.Initialize(random);
        maxShipCount = fh.shipsList.Count;
        AnalyticManager.SendEvent("Selected_Skin_" + GameManager.instance.ShipStore.shipTypes[SkinIndexx].name);
    }

    /// <summary>
    /// Counts kills for this session, then refreshes both pending-ship labels; the WebGL label
    /// shows the same number with a plus sign, e.g. 3 becomes +3.
    /// </summary>
    public override void IncreaseCounter()
    {
        shipsDestroyedInThisSession++;
        base.IncreaseCounter();

        shipsToBeAddedText.text = HowManyShipsICanGet().ToString();
        shipsToBeAddedTextWebGL.text = "+" + HowManyShipsICanGet();
    }

    /// <summary>
    /// Ignored while dead, because the add button and the auto-add toggle can fire between death
    /// and respawn.
    /// </summary>
    public override void AddShipsFromCounter(int skinIndex)
    {
        if (!isDead)
        {
            base.AddShipsFromCounter(skinIndex);

            shipsToBeAddedText.text = HowManyShipsICanGet().ToString();
            shipsToBeAddedTextWebGL.text = "+" + HowManyShipsICanGet();
        }
    }

    /// <summary>
    /// The labels are refreshed here only while auto-add is off.
    /// </summary>
    public override void DecreaseCounter()
    {
        base.DecreaseCounter();

        if (!AutoAddShips)
        {
            shipsToBeAddedText.text = HowManyShipsICanGet().ToString();
            shipsToBeAddedTextWebGL.text = "+" + HowManyShipsICanGet();
        }
    }

    /// <summary>
    /// Only motion-stick input with a nonzero vector steers, so a released or centered stick keeps
    /// the last heading.
    /// </summary>
    void AnalogController_OnAnalogstickValueChange(AnalogType type, AnalogData data)
    {
        if (data.isActive && data.axes.sqrMagnitude > 0 && type == AnalogType.Motion)
        {
            ChangeDirection(data.axes);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    /// <summary>
    /// Each static subscription here is undone in OnDisable, so a disabled fleet gets no input, ad
    /// or revive callbacks.
    /// </summary>
    void OnEnable()
    {
        AnalogController.OnAnalogstickValueChange += AnalogController_OnAnalogstickValueChange;
        Utils.OnSessionCountChanged += Utils_OnSessionCountChanged;
        AdManager.OnRewardedAdResult += AdManager_OnIncentivizedAdWatched;
        RevivePopup.OnRevive += Revive_OnRevive;
    }

    /// <summary>
    /// A new session drops any remaining gap and restarts the gap sequence from its first entry.
    /// </summary>
    void Utils_OnSessionCountChanged()
    {
        countDownForIncentivizedAd = 0;
        watchAdClickCount = 0;
    }

    void OnDisable()
    {
        AnalogController.OnAnalogstickValueChange -= AnalogController_OnAnalogstickValueChange;
        Utils.OnSessionCountChanged -= Utils_OnSessionCountChanged;
        AdManager.OnRewardedAdResult -= AdManager_OnIncentivizedAdWatched;
        RevivePopup.OnRevive -= Revive_OnRevive;
    }

    /// <summary>
    /// Only results from the start-bigger button matter here. A finished ad respawns the fleet with
    /// extra ships, and any other result restores the single start button. Either way the next gap
    /// is set: with gaps {2, 4}, the first result sets 2, the second sets 4, and every later result
    /// reuses 4, the last entry.
    /// </summary>
    void AdManager_OnIncentivizedAdWatched(AdManager.RewardedAdFrom from, FyberPlugin.AdStatus status, AdManager.RewardedVideoResult result)
    {
        if (from == AdManager.RewardedAdFrom.BigButton)
        {
            if (result == AdManager.RewardedVideoResult.CLOSE_FINISHED)
                DelayRespawn(true);
            else
            {
                singlePlay.SetActive(true);
                multiplePlay.SetActive(false);
            }

            if (watchAdClickCount < Values.instance.StartBiggerShowGaps.Length)
            {
                countDownForIncentivizedAd = Values.instance.StartBiggerShowGaps[watchAdClickCount];
                watchAdClickCount++;
            }
            else
                countDownForIncentivizedAd = Values.instance.StartBiggerShowGaps[Values.instance.StartBiggerShowGaps.Length - 1];
        }
    }

    /// <summary>
    /// Runs only while alive. Border and out-of-map events fire on transitions, comparing this step
    /// with the previous one.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (!isDead)
        {
            bool onBorderBefore = isOnBorder, outOfMapBefore = isOutOfMap;

            isOnBorder = fh.isOnBorder();
            isOutOfMap = fh.isOutOfMap();
            if (isOutOfMap)
            {
                // Example: with a timer of 3, fixedDeltaTime 0.02 and timeScale 1, the fleet dies
                // after about 150 steps outside the map.
                outOfMapCounter -= (Time.fixedDeltaTime / Time.timeScale);
                // Leaving the map first clears any border warning, so the border warning is
                // dropped when the out-of-map warning starts.
                if (!outOfMapBefore && OnPlayerOutOfMap != null)
                {
                    if (OnPlayerOnBorder != null)
                        OnPlayerOnBorder(false);
                    OnPlayerOutOfMap(true);
                }
            }
            else
            {
                // Coming back inside refills the timer in the same branch that clears the
                // out-of-map warning.
                if (outOfMapBefore && OnPlayerOutOfMap != null)
                {
                    OnPlayerOutOfMap(false);
                    outOfMapCounter = Values.instance.OutOfMapTimer;
                }
                if (isOnBorder)
                {
                    if (!onBorderBefore)
                    {
                        if (OnPlayerOnBorder != null)
                            OnPlayerOnBorder(true);
                    }
                }
                else
                {
                    if (onBorderBefore)
                    {
                        if (OnPlayerOnBorder != null)
                            OnPlayerOnBorder(false);
                    }
                }
            }

            if (outOfMapCounter < 0)
                Die();

            base.FixedUpdate();

            if (GameManager.instance.AutoShoot)
                Shoot();
            fh.HandlerPosition();
            fh.RearrangeShips();
            if (maxShipCount < fh.shipsList.Count)
                maxShipCount = fh.shipsList.Count;


            // Fraction of CoolDown still left until timeStamp. With CoolDown 2 and timeStamp 0.5 s
            // ahead, time is 0.25 and the bar shows 0.75. Once timeStamp has passed, time goes
            // negative and the Slider clamps the value to its maximum.
            float time = (timeStamp - Time.time) / Values.instance.CoolDown;
            coolDownBar.value = 1-time;
        }
    }
    

    /// <summary>
    /// The shoot button is hidden while auto-shoot is on.
    /// </summary>
    public void AutoShootToogle(bool autoShoot)
    {
        GameManager.instance.AutoShoot = autoShoot;
        shootButton.gameObject.SetActive(!autoShoot);
    }

    /// <summary>
    /// Turning auto-add on also adds ships from the counter at once; that call does nothing while
    /// dead. The manual add button stays hidden while auto-add is on.
    /// </summary>
    public void AutoAddShipToogle(bool autoShip)
    {
        GameManager.instance.AutoAdd = autoShip;
        addShipButton.gameObject.SetActive(!autoShip);
        AutoAddShips = autoShip;
        if (autoShip) AddShipsFromCounter(SkinIndexx);
    }

    /// <summary>
    /// Re-forms when the formation timer has run out and needFormation is set. The formation is
    /// randomized when the fleet heading and the formation heading differ by more than
    /// FormationRandomAngle degrees.
    /// </summary>
    protected override void Update()
    {
        if (!isDead)
        {
            if (fh.timeStamp < Time.time && fh.needFormation)
                fh.Form();
            if (fh.randomTimeStamp < Time.time && Vector2.Angle(fh.moveDirection, moveDirection) > Values.instance.FormationRandomAngle)
                fh.FormRandomize();

            base.Update();
        }
    }

    /// <summary>
    /// Order matters here: the skin used in this life is saved for a revive before SkinIndexx falls
    /// back to the store selection, and the stats are sent before the ships are taken away.
    /// </summary>
    protected override void DieEvents()
    {
        RevivePopupScript.ReviveSkinIndex = SkinIndexx;
        SkinIndexx = GameManager.instance.SelectedItemIndex;
        gameLenght = Time.time - GameManager.instance.playSessionTimeStart;
        GameManager.instance.UpdateStats(score, killCount, shipsDestroyedInThisSession,maxShipCount, gameLenght);
        SkinCollection.Instance.CheckItems();

        int shipCount = fh.shipsList.Count;

        // When any ships remain, lastHitter is cleared. The removals below then pass null, which
        // RemoveShip does not record, so the death is reported with no killer and the camera stays
        // on this fleet.
        if(shipCount > 0) lastHitter = null;

        // Walks from the last index down because each removal takes the ship out of fh.shipsList,
        // and a forward loop would shift the later indexes.
        for (int i = shipCount; i > 0; i--)
        {
            ShipSpace.instance.RemoveShip(fh.shipsList[i - 1], lastHitter);
        }

        if (OnPlayerOnBorder != null)
            OnPlayerOnBorder(false);

        if (OnPlayerOutOfMap != null)
            OnPlayerOutOfMap(false);

        // Hides the name and score plates; RandomRespawn makes them visible again.
        _c = namePlate.color;
        _c.a = 0;
        namePlate.color = _c;
        scorePlate.alpha = 0 ;
        goingToDie = false;
        if (lastHitter != null)
        {
            SendKillEvent(lastHitter.name, name, lastHitter.AddKillScore(score, rankNo), lastHitter.rankNo, rankNo, false);
        }
        else
        {
            SendKillEvent(null, name, 0, 0, rankNo, false);
        }
        NotifyOnDead();
        ChangeDirection(Vector2.zero);
        if (lastHitter != null)
            FollowingCamera.instance.SetTarget(lastHitter.fh.gameObject);
        else
        {
            FollowingCamera.instance.SetTarget(this.gameObject);
        }
        isDead = true;
        GameManager.instance.PlayerDeath();
        Scoreboard.instance.RemovePlayer();

        // A revive is offered only when a rewarded ad is loaded, the popup was not already shown,
        // the game lasted at least 10 seconds and the score reached 200. The popup appears one
        // second later, and AdDelay then waits for RevivePopupClosed instead of running here.
        if (AdManager.Instance.IsRewardedAdLoaded() && !RevivePopupScript.IsReviveShowed && gameLenght >=10f && score >= 200)
        {
            RevivePopup.OnReviveClose += RevivePopupClosed;
            StartCoroutine(Delay(1, () =>
            {
                RevivePopupScript.ShowRevivePopup();
            }));

            return;
        }

        // Without a revive offer the flag is reset so a later death can offer it again.
        RevivePopupScript.IsReviveShowed = false;
        StartCoroutine(AdDelay());
    }

    IEnumerator Delay(float time, System.Action func)
    {
        yield return new WaitForSeconds(time);
        func();
    }

    /// <summary>
    /// Unsubscribes itself, so each offer leads to one AdDelay.
    /// </summary>
    void RevivePopupClosed()
    {
        RevivePopup.OnReviveClose -= RevivePopupClosed;
        RevivePopupScript.IsReviveShowed = false;
        StartCoroutine(AdDelay());
    }

    public void DieNow()
    {
        DieEvents();
    }

    /// <summary>
    /// Waits the cached two seconds, then announces the death and shows either the plain restart
    /// panel or the ad-backed start-bigger panel. CanShowIncentivizedAd also counts down the gap,
    /// so each call here uses up one death.
    /// </summary>
    public IEnumerator AdDelay()
    {
        yield return adWfs;

        FollowingCamera.instance.SetTarget(this.gameObject);
        if (OnPlayerDead != null)
            OnPlayerDead();

        canShowIncentivized = CanShowIncentivizedAd();

        singlePlay.SetActive(!canShowIncentivized);
        multiplePlay.SetActive(canShowIncentivized);
    }

    /// <summary>
    /// Places the fleet at a random point kept 2 units inside the area edge on both axes (AreaSize
    /// 50 gives -48 to 48) and moves both fleet children there before Initialize. Score, plates,
    /// timers and flags are reset for the new life, and ghost mode runs for GhostModeTime seconds.
    /// </summary>
    public override void RandomRespawn(bool isRevive = false)
    {
        
        isDead = false;
        //Randomize Position
        Vector2 rnd = new Vector2(Random.Range(-Values.instance.AreaSize + 2,Values.instance.AreaSize - 2), Random.Range(-Values.instance.AreaSize +2 , Values.instance.AreaSize- 2));
        transform.GetChild(1).position = rnd;
        transform.GetChild(2).position = rnd;

        //Respawn random AIS arnd Player
        GameManager.instance.PurgeAIsAndSpawnAstroidsAroundPlayerRespawn(rnd);

        gameObject.SetActive(true);
        Initialize(Random.insideUnitCircle);
        score = 0;
        _c = namePlate.color;
        _c.a = 1;
        namePlate.color = _c;
        scorePlate.alpha = 1;
        namePlate.text = name;
        shipsDestroyedInThisSession = 0;
        outOfMapCounter = Values.instance.OutOfMapTimer;
        isOutOfMap = false;
        isOnBorder = false;
        GameManager.instance.PlayerBorn();
        Scoreboard.instance.AddPlayer();
        Scoreboard.instance.isPlayerAlive = true;

        ghostMode = true;
        GhostMode();
        ghostModeTimer = Time.time + Values.instance.GhostModeTime;
        FollowingCamera.instance.SetTarget(fh.gameObject);
        // A revive backdates the session start by the time already played, so the next death
        // measures the whole game: 40 s before and 20 s after gives 60 s.
        if (isRevive)
            GameManager.instance.playSessionTimeStart = Time.time - GameManager.instance.lastSessionTime;
        else
            GameManager.instance.playSessionTimeStart = Time.time;
    }

    void Revive_OnRevive()
    {
        StartCoroutine(ReviveRoutine());
    }

    /// <summary>
    /// Starts the same routine as the one-argument overload, and can also give the fleet a chosen
    /// skin to try until the next death.
    /// </summary>
    public void DelayRespawn(bool bigger = false, bool trySkin = false, int trySkinIndex = 0)
    {
        StartCoroutine(DelayRespawnRoutine(bigger, trySkin, trySkinIndex));
    }

    public void DelayRespawn(bool bigger = false)
    {
        StartCoroutine(DelayRespawnRoutine(bigger, false, 0));
    }

    /// <summary>
    /// Opens the loading screen and waits 0.1 s before respawning; the loading callback switches to
    /// the game view once loading completes.
    /// </summary>
    IEnumerator DelayRespawnRoutine(bool bigger, bool trySkin = false, int trySkinIndex = 0)
    {
        UICanvasController.instance.OpenLoading(loadingMessage, 0.6f, delegate (bool completed)
        { if (completed) { UICanvasController.instance.OpenGame(); } else { Debug.LogError("Something happened on Loading screen"); } });

        yield return new WaitForSeconds(0.1f);

        tutorialShowed = false;
        if (!tutorialShowed)
            TutorialPopupAnimationPlay(false);

        SkinIndexx = GameManager.instance.SelectedItemIndex;
        if (trySkin)
        {
            SkinIndexx = trySkinIndex;
        }

        RandomRespawn();

        if (bigger)
        {
            singlePlay.SetActive(true);
            // Loads StartBiggerShipCount ships into the counter, which are then added right after
            // the respawn.
            tempCounter = Values.instance.StartBiggerShipCount;
            AddShipsFromCounter(SkinIndexx);

            GameAnalytics.NewDesignEvent(GameManager.gameAnalyticsAdBig);
        }
    }

    /// <summary>
    /// Restores score, kills and destroyed ships from the values GameManager kept at death. This
    /// must come after RandomRespawn(true), which zeroes score and shipsDestroyedInThisSession.
    /// </summary>
    IEnumerator ReviveRoutine()
    {
        RevivePopup.Instance.CloseRevivePopup();

        UICanvasController.instance.OpenLoading(loadingMessage, 0.6f, delegate (bool completed)
        { if (completed) { UICanvasController.instance.OpenGame(); } else { Debug.LogError("Something happened on Loading screen"); } });

        yield return new WaitForSeconds(0.1f);

        SkinIndexx = RevivePopupScript.ReviveSkinIndex;

        GameAnalytics.NewDesignEvent(GameManager.gameAnalyticsAdRevive);

        RandomRespawn(true);
        score = GameManager.instance.lastScore;
        scorePlate.text = score.ToString();
        killCount = GameManager.instance.lastKills;
        shipsDestroyedInThisSession = GameManager.instance.lastShipsDestroyed;
    }

    /// <summary>
    /// Returns false while a gap remains and uses up one death per call; otherwise the result
    /// depends only on a rewarded ad being loaded.
    /// </summary>
    public bool CanShowIncentivizedAd()
    {
        // A start-bigger ad leaves a gap of that many deaths before the offer comes back.
        if (countDownForIncentivizedAd > 0)
        {
            countDownForIncentivizedAd--;
            return false;
        }
        if (AdManager.Instance.IsRewardedAdLoaded())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Also copies the score into GameManager.playerScore.
    /// </summary>
    public override void UpdateScoreText()
    {
        scorePlate.text = score.ToString();
        GameManager.instance.playerScore = score;
    }

    /// <summary>
    /// Plays the clip from its end, at normalized time 1. Reverse sets the Animator float Direction
    /// to -1 and marks the popup as shown, which blocks later calls. Forward first moves the popup
    /// to local y 100.
    /// </summary>
    void TutorialPopupAnimationPlay(bool doReverse = false)
    {
        if (!tutorialShowed)
        {
            Animator indexAnim = TutorialPopupWebGL.GetComponent<Animator>();
            if (doReverse)
            {
                tutorialShowed = true;
                indexAnim.SetFloat("Direction", -1);
            }
            else
                TutorialPopupWebGL.transform.localPosition = new Vector3(0,100,0);
            
            indexAnim.Play("TutorialPopupAnim", 0, 1);
        }
    }

    public void IsBannerAdPlaced(int bannerAd)
    {
        var autoShootCoord = autoShootToggle.GetComponent<RectTransform>();
        var autoAddCoord = autoAddToggle.GetComponent<RectTransform>();
        var coolDownBarCoord = coolDownBar.GetComponent<RectTransform>();
        var notifierCoord = notifier.GetComponent<RectTransform>();
        // 1 switches the controls and the notifier to the banner layout. 0 restores the plain
        // layout of both, and other values change nothing.
        if (bannerAd == 1)
        {
            autoShootCoord.anchoredPosition = new Vector2(autoShootCoord.anchoredPosition.x, -172.5f);
            autoAddCoord.anchoredPosition = new Vector2(autoAddCoord.anchoredPosition.x, -172.5f);
            coolDownBarCoord.anchoredPosition = new Vector2(coolDownBarCoord.anchoredPosition.x, -132.5f);
            notifier.GetComponent<UINotifier>().SetMessagesPos4BannerAd(bannerAd);
        }

        else if (bannerAd == 0)
        {
            autoShootCoord.anchoredPosition = new Vector2(autoShootCoord.anchoredPosition.x, -70);
            autoAddCoord.anchoredPosition = new Vector2(autoAddCoord.anchoredPosition.x, -70);
            coolDownBarCoord.anchoredPosition = new Vector2(coolDownBarCoord.anchoredPosition.x, -30);
            notifier.GetComponent<UINotifier>().SetMessagesPos4BannerAd(bannerAd);
        }
    }
}
