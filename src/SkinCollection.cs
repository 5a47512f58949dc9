/*
 * Singleton that collects every SkinItem under skinContainer at Awake and unlocks condition-based
 * skins from stored stats. CheckItems reads the last game's score, kills, survival time and ships
 * destroyed, plus total kills and the consecutive daily play count. It passes each value with its
 * condition to CheckItem. CheckItem opens any locked Condition item whose ship store entry has
 * that condition and a limit at or below the value. While enabled, it listens to
 * SkinItem.OnSkinItemSelected to move the selection. DailyPlayCalculation raises the daily play
 * counter once per new UTC calendar day.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinCollection : MonoBehaviour
{
    #region Private Fields
    private static SkinCollection instance;
    #endregion
    #region Public Fields
    public Transform skinContainer;
    public SkinItem[] skinItems;
    /// <summary>
    /// Each {0} is meant to be filled with the skin's limit; the ComeBackTomorrow text has no
    /// placeholder.
    /// </summary>
    public Dictionary<SkinCondition, string> conditionLabelTexts = new Dictionary<SkinCondition, string>
    {
        { SkinCondition.Kill, "Make {0} Kills in a single game to unlock!"},
        { SkinCondition.Score, "Make {0} Score in a single game to unlock!"},
        { SkinCondition.Survive, "Survive for {0} seconds in a single game to unlock!"},
        { SkinCondition.TotalKill, "Get a total of {0} Kills to unlock!"},
        { SkinCondition.ComeBackTomorrow, "Come back tomorrow to unlock!"},
        { SkinCondition.DailyPlay, "Play {0} different days to unlock!"},
        { SkinCondition.WatchAd, "Watch {0} ads"},
        { SkinCondition.DestroyShip, "Destroy {0} ships in a single game to unlock!"}
    };

    /// <summary>
    /// Emptied at Awake; SkinItem.OpenItem adds the skinIndex of each skin opened after that.
    /// </summary>
    public List<int> IndexList;
    #endregion
    #region Properites
    public static SkinCollection Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion
    #region Magic Funcs
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        IndexList = new List<int>();
        skinItems = skinContainer.GetComponentsInChildren<SkinItem>();
    }
    private void Start()
    {

    }

    private void OnEnable()
    {
        SkinItem.OnSkinItemSelected += SkinItem_OnSkinItemSelected;
    }
    private void OnDisable()
    {
        SkinItem.OnSkinItemSelected -= SkinItem_OnSkinItemSelected;
    }
    #endregion
    #region Public Funcs
    public void CheckItems()
    {
        CheckItem(SkinCondition.Score, PlayerPrefs.GetInt(GameManager.prefsLastScore));
        CheckItem(SkinCondition.Kill, PlayerPrefs.GetInt(GameManager.prefsLastKills));
        // The stored float is truncated, so 59.9 seconds counts as 59.
        CheckItem(SkinCondition.Survive, (int)PlayerPrefs.GetFloat(GameManager.prefsLastSessionTime));
        CheckItem(SkinCondition.TotalKill, PlayerPrefs.GetInt(GameManager.prefsTotalKills));
        // Both conditions use the same counter, compared against each skin's own limit.
        CheckItem(SkinCondition.ComeBackTomorrow, GameManager.ConsecutiveDailyPlay);
        CheckItem(SkinCondition.DailyPlay, GameManager.ConsecutiveDailyPlay);
        CheckItem(SkinCondition.DestroyShip, PlayerPrefs.GetInt(GameManager.prefsLastShipsDestroyed));
    }

    public void Check4RewardedSkin(SkinCondition condition, int value)
    {
        CheckItem(condition, value);
    }
    #endregion
    #region Private Funcs
    void CheckItem(SkinCondition condition, int value)
    {
        for (int i = 0; i < skinItems.Length; i++)
        {
            if (skinItems[i].skinType == SkinType.Condition && !skinItems[i].Opened)
            {
                // For example, a Kill skin with limit 50 opens when the value is 50 or more, and
                // stays locked at 49.
                if ((GameManager.Instance.ShipStore.shipTypes[skinItems[i].skinIndex].skinCondition == condition) && (GameManager.Instance.ShipStore.shipTypes[skinItems[i].skinIndex].limit <= value))
                {
                    // OpenItem also raises the selection event, so a newly unlocked skin becomes
                    // the selected one.
                    skinItems[i].OpenItem();
                }
            }
        }
    }
    #endregion

    #region Events
    void SkinItem_OnSkinItemSelected(int itemIndex, int skinIndex)
    {
        // The old item must be deselected before SelectedItemIndex is overwritten;
        // SelectedItemIndex and itemIndex are used as positions in skinItems.
        skinItems[GameManager.Instance.SelectedItemIndex].DeselectItem();
        GameManager.Instance.SelectedItemIndex = itemIndex;
        GameManager.Instance.SelectedSkinIndex = skinIndex;
        skinItems[itemIndex].SelectItem();
    }

    public void DailyPlayCalculation()
    {
        // "None" marks that no play date has been stored; on the first call the date set here
        // makes the comparison below false.
        if(GameManager.LastDailyPlayDate == "None")
        {
            GameManager.LastDailyPlayDate = (System.DateTime.UtcNow).ToString();
        }
        // Compares calendar dates, not elapsed time, so a play at 23:59 followed by one at 00:01
        // UTC counts as a new day.
        if ((System.DateTime.UtcNow).Date > (Convert.ToDateTime(GameManager.LastDailyPlayDate)).Date)
        {
            GameManager.ConsecutiveDailyPlay += 1;
            GameManager.LastDailyPlayDate = (System.DateTime.UtcNow).ToString();
        }
    }
    #endregion
}
