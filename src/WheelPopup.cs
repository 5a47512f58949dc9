/*
 * Runs a spin popup for trying a ship skin: it shows the skin, spins a wheel animation, then
 * either starts play with that skin straight away or asks for a rewarded ad first. On the ad path,
 * one of three wheel stops is picked at random each time the popup is enabled. The game starts
 * only when the ad manager reports a finished rewarded ad from this popup. A failed or unavailable
 * ad requests a new one and closes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WheelPopup : MonoBehaviour
{
    public Transform WheelFreePoint;

    public Image SkinImage;

    public Animator WheelAnim;

    private int skinIndex;
    private bool isFree;

    private bool isSpin = false;
    private float currentDist;
    private float MaxD;
    private float MinD;

    private int randWatchPoint;

    private void OnEnable()
    {
        AdManager.OnRewardedAdResult += AdManager_OnTryAdWatched;

        // Integer Range excludes the upper bound, so this gives 0, 1 or 2, one for each ad trigger
        // in WheelAnimation.
        randWatchPoint = Random.Range(0, 3);
    }

    private void OnDisable()
    {
        AdManager.OnRewardedAdResult -= AdManager_OnTryAdWatched;

        isSpin = false;
    }

    public void ShowWheelPopup(Sprite SkinImage, int SkinIndex, bool free = false)
    {
        skinIndex = SkinIndex;
        this.SkinImage.sprite = SkinImage;
        Spin(free);

        // The event name joins the try-skin name with the name of the ship type at skinIndex.
        AnalyticManager.SendEvent(AnalyticManager.TrySkinPopup + "_" + GameManager.instance.ShipStore.shipTypes[skinIndex].name);
    }

    void Spin(bool free = false)
    {
        isFree = free;

        StartCoroutine(WheelAnimation(2, 1.0f));
    }

    private void StartGameWithSkin()
    {
        // Deactivating the popup stops its running coroutines; the respawn call below still runs.
        gameObject.SetActive(false);
        PlayerFleet.Instance.DelayRespawn(false, true, skinIndex);
        if(isFree)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(GameManager.gameAnalyticsAdTrySkinFree);
        }
        else
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(GameManager.gameAnalyticsAdTrySkinAds);
        }
    }

    void AdManager_OnTryAdWatched(AdManager.RewardedAdFrom from, FyberPlugin.AdStatus status, AdManager.RewardedVideoResult result)
    {
        // Results for ads shown from other places are ignored.
        if (from == AdManager.RewardedAdFrom.TrySkin)
        {
            // success
            if (result == AdManager.RewardedVideoResult.CLOSE_FINISHED)
            {
                StartCoroutine(DelayedStartSeq(0.5f));
            }
            else
            {
                AdManager.Instance.RequestRewardedAd();
                gameObject.SetActive(false);
            }
        }
    }

    void ShowAd()
    {
        if (AdManager.Instance.IsRewardedAdLoaded())
        {
            AdManager.Instance.ShowRewardedAd(AdManager.RewardedAdFrom.TrySkin);
        }
        else
        {
            AdManager.Instance.RequestRewardedAd();
            gameObject.SetActive(false);
        }
    }

    IEnumerator Delay(float time)
    {
        yield return new WaitForSeconds(time);

        isSpin = true;
    }

    IEnumerator DelayedStartSeq(float time)
    {
        yield return new WaitForSeconds(time);

        StartGameWithSkin();
    }

    IEnumerator WheelAnimation(int n, float time)
    {
        float multiplier = 5.0f;

        // All triggers are cleared first, so a trigger left over from an earlier spin cannot fire
        // early.
        WheelAnim.SetBool("FreeTrigger", false);
        WheelAnim.SetBool("AdTrigger1", false);
        WheelAnim.SetBool("AdTrigger2", false);
        WheelAnim.SetBool("AdTrigger3", false);

        // With n of 2 and time of 1, the wheel restarts twice, one second apart, and the chosen
        // stop then gets 5 seconds before play or the ad starts.
        while (n > 0)
        {
            WheelAnim.Play("WheelAnim", 0, 0.0f);
            yield return new WaitForSeconds(time);
            n--;
        }

        if (isFree)
        {
            WheelAnim.SetBool("FreeTrigger", true);
            yield return new WaitForSeconds(time * multiplier);

            StartGameWithSkin();
        }
        else
        {
            if(randWatchPoint == 0)
            {
                WheelAnim.SetBool("AdTrigger1", true);
                yield return new WaitForSeconds(time * multiplier);

                ShowAd();
            }
            else if(randWatchPoint == 1)
            {
                WheelAnim.SetBool("AdTrigger2", true);
                yield return new WaitForSeconds(time * multiplier);

                ShowAd();
            }
            else if(randWatchPoint == 2)
            {
                WheelAnim.SetBool("AdTrigger3", true);
                yield return new WaitForSeconds(time * multiplier);

                ShowAd();
            }
        } 
    }
}
