/*
 * Shows a skin tile that stays locked behind an unlock condition read from the ship store entry at
 * skinIndex. Awake caches the condition and limit and formats the label, OnEnable refreshes the
 * progress text while the skin is locked, and Start chooses between showing the condition area and
 * the name. For watch-ad skins the button opens RewardedSkinPopup, which reads skinIndex, Limit
 * and the first item image back from this tile.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConditionSkinItem : SkinItem
{
    public SkinCondition condition;
    public TextMeshProUGUI conditionText;
    public TextMeshProUGUI conditionRemaining;
    public GameObject conditionArea;
    public GameObject NameObj;
    public Button WatchAdButton;
    public RewardedSkinPopup RewardedSkinPopup;
    public GameObject onlyInMobile;
    public Button googlePlayButton;
    public Button appStoreButton;
    /// <summary>
    /// Unlock threshold copied from the store entry in Awake; what it counts depends on condition,
    /// such as kills, score, seconds, days or watched ads.
    /// </summary>
    private int limit;

    public int Limit {
        get { return limit; }
    }

    protected override void Awake()
    {
        base.Awake();
        
        // skinIndex must already hold this tile's store index when Awake runs, since both lookups
        // index shipTypes with it.
        condition = GameManager.Instance.ShipStore.shipTypes[skinIndex].skinCondition;
        limit = GameManager.Instance.ShipStore.shipTypes[skinIndex].limit;
        
        // The label for the condition is used as a format string, and its {0} placeholder receives
        // limit.
        conditionText.text = string.Format(SkinCollection.Instance.conditionLabelTexts[condition], limit);

        if (condition == SkinCondition.WatchAd)
        {
            if (SkinCondition.WatchAd == condition){
                WatchAdButton.gameObject.SetActive(true);
                WatchAdButton.onClick.AddListener(() => {
                    // In a class, this cannot be passed by ref, so a local copy is handed to
                    // ShowScreen instead.
                    ConditionSkinItem temp = this;
                    RewardedSkinPopup.ShowScreen(ref temp);
                    RewardedSkinPopup.gameObject.SetActive(true);
                });
            }
        }        
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Refreshed on every enable so the saved progress is current: TotalKill with 12 stored
        // kills and a limit of 50 shows "12/50". WatchAd and any other condition not listed hide
        // the text.
        if (!Opened)
        {
            switch (condition)
            {
                case SkinCondition.TotalKill:
                    conditionRemaining.text = string.Format("{0}/{1}", PlayerPrefs.GetInt(GameManager.prefsTotalKills), limit);
                    break;
                case SkinCondition.Kill:
                    conditionRemaining.text = string.Format("{0} Kills", limit);
                    break;
                case SkinCondition.Score:
                    conditionRemaining.text = string.Format("{0} Score", limit);
                    break;
                case SkinCondition.Survive:
                    conditionRemaining.text = string.Format("{0} Sec", limit);
                    break;
                case SkinCondition.DailyPlay:
                    conditionRemaining.text = string.Format("{0}/{1} Days", GameManager.ConsecutiveDailyPlay, limit);
                    break;
                case SkinCondition.ComeBackTomorrow:
                    conditionRemaining.text = string.Format("{0}/{1} Days", GameManager.ConsecutiveDailyPlay, limit);
                    break;
                case SkinCondition.DestroyShip:
                    conditionRemaining.text = string.Format("{0} Ships", limit);
                    break;
                default:
                    conditionRemaining.gameObject.SetActive(false);
                    break;
            }
        }
    }

    void Start()
    {
        if (Opened)
        {
            if (selected)
            {
                SelectItem();
            }
            else
            {
                DeselectItem();
            }
        }
        else
        {
            conditionArea.SetActive(true);
            NameObj.SetActive(false);
        }
    }

    public override void SelectItem()
    {
        base.SelectItem();

        // Once the skin is selected, the name replaces the condition area.
        conditionArea.SetActive(false);
        NameObj.SetActive(true);
    }
}
