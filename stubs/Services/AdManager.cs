// Stand-in of the game's ad service (AdManager over the Fyber plugin): rewarded and interstitial ads are printed,
// and how the next ad ends is set by the host through AdManager.nextAd.
using System.Collections;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public enum RewardedAdFrom { BigButton, OpenSkin, Revive, TrySkin }
    public enum RewardedVideoResult { CLOSE_FINISHED, CLOSE_ABORTED }

    public delegate void RewardedAdResultEvent(RewardedAdFrom from, FyberPlugin.AdStatus status, RewardedVideoResult result);
    public static event RewardedAdResultEvent OnRewardedAdResult;

    public static AdManager Instance;

    // Set by the host: "finish" (loaded, watched to the end), "close" (loaded, closed early), "none" (none loaded).
    public static string nextAd = "none";

    void Awake()
    {
        Instance = this;
    }

    public void RequestRewardedAd()
    {
        Debug.Log("AdManager: rewarded ad requested (" + nextAd + ")");
    }

    public bool IsRewardedAdLoaded()
    {
        return nextAd != "none";
    }

    public void ShowRewardedAd(RewardedAdFrom from)
    {
        if (!IsRewardedAdLoaded())
        {
            Debug.Log("AdManager: no rewarded ad loaded for " + from);
            return;
        }
        RewardedVideoResult result = nextAd == "finish" ? RewardedVideoResult.CLOSE_FINISHED : RewardedVideoResult.CLOSE_ABORTED;
        Debug.Log("AdManager: rewarded ad shown for " + from + ", " + result);
        StartCoroutine(ReportResult(from, result));
    }

    IEnumerator ReportResult(RewardedAdFrom from, RewardedVideoResult result)
    {
        yield return null;
        if (OnRewardedAdResult != null)
            OnRewardedAdResult(from, FyberPlugin.AdStatus.Ok, result);
    }

    public bool IsInterstitialAdLoaded()
    {
        return nextAd != "none";
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("AdManager: interstitial ad shown");
    }
}
