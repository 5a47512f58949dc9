/*
 * Runs the watch-ads-to-unlock popup for one skin and keeps its progress in PlayerPrefs keys
 * suffixed by the skin index. ShowScreen copies the skin's index, limit, time limit and sprite
 * from a ConditionSkinItem. OnEnable then chooses between the ad button, a no-video message and a
 * countdown, and hides sibling objects. Each finished OpenSkin ad raises the counter, starts a
 * countdown if none is running and asks SkinCollection to check the unlock. Update ticks the
 * countdown until timeLimit days have passed.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

public class RewardedSkinPopup : MonoBehaviour {
    public Image[] SkinContainer;
    public GameObject MessagesPanel;
    public GameObject NoVideoMessage;
    public GameObject CountdownMessage;
    public TextMeshProUGUI ConditionRemaining;
    public TextMeshProUGUI Countdown;
    private bool isCountDownActive = false;
    public Button WatchAdButton;
    public Button CloseButton;

    private bool canShowRewardedAd;
    private int skinIndex, skinLimit;
    private double timeLimit;
    private Transform[] ParentsChild;
    private DateTime tempDate;

    /// <summary>
    /// Holds the start time of the current cooldown as a date string, or "None" when no cooldown is
    /// running. It is keyed per skinIndex, so ShowScreen must run before it is read.
    /// </summary>
    public string RewardedSkinCountdown {
        get {            
            return PlayerPrefs.GetString("RewardedSkinCountdown" + skinIndex, "None");
        }
        set {
            PlayerPrefs.SetString("RewardedSkinCountdown" + skinIndex, value);
        }
    }
    /// <summary>
    /// Number of finished ads watched for this skin, 0 by default.
    /// </summary>
    public int RewardedSkinCounter {
        get {            
            return PlayerPrefs.GetInt("RewardedSkinCounter" + skinIndex, 0);
        }
        set {
            PlayerPrefs.SetInt("RewardedSkinCounter" + skinIndex, value);
        }
    }

    void Awake()
    {
        CloseButton.onClick.AddListener(()=>{
            gameObject.SetActive(false);
        });

        WatchAdButton.onClick.AddListener(()=>{
            AdManager.Instance.RequestRewardedAd();
            AdManager.Instance.ShowRewardedAd(AdManager.RewardedAdFrom.OpenSkin);

            AnalyticManager.SendEvent(AnalyticManager.WatchAdButton+skinLimit);
        });

        // Captured once, including inactive objects, so PopupOpen can later toggle siblings that
        // are hidden.
        ParentsChild = this.transform.parent.GetComponentsInChildren<Transform>(true);
    }

    void OnEnable()
    {        
        AdManager.OnRewardedAdResult += AdManager_OnRewardedAdWatched;
        canShowRewardedAd = CanShowRewardedAd();

        // A running cooldown takes priority over ad availability. Otherwise the ad button shows
        // only when an ad is already loaded.
        if(RewardedSkinCountdown != "None"){  
            tempDate = Convert.ToDateTime(RewardedSkinCountdown);       
            MessagesPanel.SetActive(true);
            CountdownMessage.SetActive(true);
            NoVideoMessage.SetActive(false);
            WatchAdButton.gameObject.SetActive(false);
            isCountDownActive = true;
        }else{
            if(canShowRewardedAd){          
                MessagesPanel.SetActive(false);
                CountdownMessage.SetActive(false);
                NoVideoMessage.SetActive(false);                
                WatchAdButton.gameObject.SetActive(true);
                isCountDownActive = false;
            }else{
                MessagesPanel.SetActive(true);
                NoVideoMessage.SetActive(true);
                CountdownMessage.SetActive(false);
                WatchAdButton.gameObject.SetActive(false);
                isCountDownActive = false;
            }
        }

        PopupOpen();
    }

    void OnDisable()
    {
        AdManager.OnRewardedAdResult -= AdManager_OnRewardedAdWatched;
        MessagesPanel.SetActive(false);
        NoVideoMessage.SetActive(false);
        CountdownMessage.SetActive(false);
        WatchAdButton.gameObject.SetActive(false);
        isCountDownActive = false;

        // Requests an ad on close so that a later opening can find one ready.
        if(!AdManager.Instance.IsRewardedAdLoaded()){
            AdManager.Instance.RequestRewardedAd();
        }

        PopupOpen(false);
    }

    public void ShowScreen(ref ConditionSkinItem Skin)
    {
        for (int i = 0; i < SkinContainer.Length; i++)
        {
            SkinContainer[i].sprite = Skin.itemImage[0].sprite;
        }

        skinIndex = Skin.skinIndex;
        skinLimit = Skin.Limit;        
        timeLimit = Skin.timeLimit;
        ConditionRemaining.text = string.Format("Watch Videos to get\nTHIS SKIN! ({0}/{1})", RewardedSkinCounter, skinLimit);

        AnalyticManager.SendEvent(AnalyticManager.WatchAdPopup+skinLimit);
    }

    void Update()
    {        
        if(isCountDownActive){ 
        // Counts down to the stored start plus timeLimit days. With timeLimit 1, a start of 10:00
        // UTC and a current time of 15:30 UTC, the text reads 18:30:00. Once that moment passes,
        // the stored start is cleared, so the next opening can offer an ad again.
        if(DateTime.Compare(Convert.ToDateTime(RewardedSkinCountdown).AddDays(timeLimit), DateTime.UtcNow) > 0){
                Countdown.text = new DateTime((tempDate.AddDays(timeLimit) - DateTime.UtcNow).Ticks).ToString("HH:mm:ss");
            }else{
                isCountDownActive = false;
                RewardedSkinCountdown = "None";
                MessagesPanel.SetActive(true);
                NoVideoMessage.SetActive(true);
                CountdownMessage.SetActive(false);
                WatchAdButton.gameObject.SetActive(false);                
            }
        }
    }

    private void AdManager_OnRewardedAdWatched(AdManager.RewardedAdFrom from, FyberPlugin.AdStatus status, AdManager.RewardedVideoResult result)
    {
        if (from == AdManager.RewardedAdFrom.OpenSkin) {
            // Any result other than a finished ad only triggers a reload, so another attempt can
            // be made.
            if (result == AdManager.RewardedVideoResult.CLOSE_FINISHED) {

                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AD_WatchAd" + skinLimit + "_" + RewardedSkinCounter);

                AdSucceed();
            } else {
                if(!AdManager.Instance.IsRewardedAdLoaded()){
                    AdManager.Instance.RequestRewardedAd();
                }
            }
        }
    }

    bool CanShowRewardedAd()
    {   
        if (!AdManager.Instance.IsRewardedAdLoaded()){
            return false;
        }else{
            if(RewardedSkinCountdown == "None"){
                return true;
            }else{
                return false;
            }
        }
    }

    void AddCountdown4RewardedSkin()
    {
        // The cooldown starts from the first ad after it was last cleared; later ads leave the
        // start time unchanged.
        if (RewardedSkinCountdown == "None"){
            RewardedSkinCountdown = DateTime.UtcNow.ToString();
        }

        RewardedSkinCounter++;
    }

    private void PopupOpen(bool _open = true)
    {
        foreach (Transform child in ParentsChild)
        {            
            // Only direct children of the parent whose names lack "Popup" are toggled. They are
            // hidden while the popup is open and shown again when it closes.
            if (!child.gameObject.name.Contains("Popup") && child.parent == transform.parent)
                child.gameObject.SetActive(!_open);
        }
    }

    void AdSucceed()
    {
        AddCountdown4RewardedSkin();
        ConditionRemaining.text = string.Format("Watch Videos to get\nTHIS SKIN! ({0}/{1})", RewardedSkinCounter, skinLimit);

        SkinCollection.Instance.Check4RewardedSkin(SkinCondition.WatchAd, RewardedSkinCounter);

        // If IndexList is not empty after the check, the hidden siblings are restored while the
        // popup stays active.
        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            PopupOpen(false);
        }

        // After a successful ad, AddCountdown4RewardedSkin has set the cooldown, so the view
        // switches to the countdown.
        if(RewardedSkinCountdown != "None"){  
            tempDate = Convert.ToDateTime(RewardedSkinCountdown);       
            MessagesPanel.SetActive(true);
            CountdownMessage.SetActive(true);
            NoVideoMessage.SetActive(false);
            WatchAdButton.gameObject.SetActive(false);
            isCountDownActive = true;
        }
    }
}
