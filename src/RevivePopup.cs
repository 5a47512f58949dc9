/*
 * Shows a revive offer with a rewarded-ad button and a close button, and exposes the most recently
 * awakened instance through Instance. Other code listens on the static OnRevive and OnReviveClose
 * actions. The close button fires OnReviveClose, and a finished revive ad reported by AdManager
 * fires OnRevive. The ad-result subscription exists only while the popup is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RevivePopup : MonoBehaviour
{
    private static RevivePopup _instance;
    public Button WatchAdButton;
    public Button CloseButton;
    bool isReviveShowed = false;
    int reviveSkinIndex = 0;

    public static Action OnReviveClose, OnRevive;

    public static RevivePopup Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool IsReviveShowed {
        get {
            return isReviveShowed;
        }
        set {
            isReviveShowed = value;
        }
    }

    public int ReviveSkinIndex {
        get {
            return reviveSkinIndex;
        }

        set {
            reviveSkinIndex = value;
        }
    }

    void FireOnReviveClose()
    {
        if (OnReviveClose != null)
            OnReviveClose();
    }

    void FireOnRevive()
    {
        if (OnRevive != null)
            OnRevive();
    }

    private void Awake()
    {
        // Set in Awake, so Instance is null until an instance has been awakened.
        _instance = this;

        CloseButton.onClick.AddListener(() => {
            gameObject.SetActive(false);
            FireOnReviveClose();
        });

        WatchAdButton.onClick.AddListener(()=>{            
            AdManager.Instance.RequestRewardedAd();
            AdManager.Instance.ShowRewardedAd(AdManager.RewardedAdFrom.Revive);
        });
    }

    void OnEnable()
    {
        AdManager.OnRewardedAdResult += AdManager_OnReviveAdWatched;
        // Enabling marks the revive as shown and requests an ad if none is loaded, so the button
        // can play one.
        IsReviveShowed = true;

        if(!AdManager.Instance.IsRewardedAdLoaded()){
            AdManager.Instance.RequestRewardedAd();
        }
    }

    void OnDisable()
    {
        AdManager.OnRewardedAdResult -= AdManager_OnReviveAdWatched;
    }

    private void AdManager_OnReviveAdWatched(AdManager.RewardedAdFrom from, FyberPlugin.AdStatus status, AdManager.RewardedVideoResult result)
    {
        // Only ads started from this popup that were watched to the end count here; any other
        // result does nothing.
        if (from == AdManager.RewardedAdFrom.Revive && result == AdManager.RewardedVideoResult.CLOSE_FINISHED) {
            FireOnRevive();
        }
    }

    public void ShowRevivePopup()
    {        
        GetComponent<Animator>().Play("RevivePopupAnim");
        gameObject.SetActive(true);

        AnalyticManager.SendEvent(AnalyticManager.RevivePopup);
    }

    public void CloseRevivePopup()
    {
        
        // Unlike the close button, this hides the popup without firing OnReviveClose.
        gameObject.SetActive(false);
    }
}
