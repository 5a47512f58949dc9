/*
 * Base UI entry for one skin, tied to a ship store entry by skinIndex and to a slot by itemIndex.
 * Awake fills the images, name and watch-again time from that entry and wires the select and try
 * buttons. OnEnable shows the try button only while online and still locked. Unlock state lives in
 * PlayerPrefs under a key built from the ship's name, and selection is read from
 * GameManager.SelectedItemIndex. Selecting raises the static OnSkinItemSelected event, and
 * SkinCollection's handler calls DeselectItem and SelectItem to swap the visuals.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour
{
    #region Public Fields
    public SkinType skinType;
    public TextMeshProUGUI itemName;
    public Image itemBackImage;
    public Sprite itemBackSprite;
    public Sprite itemBackHoverSprite;
    public Button selectButton;
    public bool isTry;
    public Button TryButton;
    public WheelPopup tryPopup;
    public bool isNew;
    public GameObject NewBanner;
    public Image[] itemImage;
    public GameObject selectedPanel;
    /// <summary>
    /// Must match this item's position in SkinCollection.skinItems, because the selection handler
    /// indexes that array with it.
    /// </summary>
    public int itemIndex;
    public int skinIndex;
    /// <summary>
    /// Copied in Awake from the ship store entry's WatchAgainTimeLimit.
    /// </summary>
    [HideInInspector]
    public double timeLimit;
    #endregion
    #region Delegates
    public delegate void SkinItemAction(int itemIndex, int skinIndex);
    /// <summary>
    /// Static, so one subscription hears selections from every item.
    /// </summary>
    public static event SkinItemAction OnSkinItemSelected;
    #endregion
    #region Private Fields
    
    #endregion
    #region Events
    public void FireItemSelectEvent()
    {
        if (OnSkinItemSelected != null)
        {
            OnSkinItemSelected(itemIndex, skinIndex);
        }
    }
    #endregion
    #region Properites

    /// <summary>
    /// Built from the ship's name, so ships sharing a name share unlock state.
    /// </summary>
    protected string openedTag
    {
        get
        {
            return string.Format("Skin_{0}", GameManager.Instance.ShipStore.shipTypes[skinIndex].name);
        }
    }

    /// <summary>
    /// Stored as 1 or 0; a missing key reads as locked, and the setter writes to PlayerPrefs at
    /// once.
    /// </summary>
    public bool Opened
    {
        get
        {
            return PlayerPrefs.GetInt(openedTag, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(openedTag, value ? 1 : 0);
        }
    }

    public bool selected
    {
        get
        {
            return GameManager.Instance.SelectedItemIndex == itemIndex;
        }
    }
    #endregion
    #region Magic Funcs
    protected virtual void Awake()
    {
        // Skin 0 uses the ship sprite on every image; other skins set the first image from
        // Texture2Sprite and copy it to the rest.
        if (skinIndex != 0)
        {
            if(itemImage.Length > 0)
            {
                for (int i = 0; i < itemImage.Length; i++)
                {
                    if (i == 0)
                        itemImage[i].sprite = GameManager.Instance.ShipStore.shipTypes[skinIndex].Texture2Sprite;
                    else
                    {
                        itemImage[i].sprite = itemImage[0].sprite;
                    }
                }
            }
        }
        else
        {
            if (itemImage.Length > 0)
            {
                for (int i = 0; i < itemImage.Length; i++)
                {
                    itemImage[i].sprite = GameManager.Instance.ShipStore.shipTypes[skinIndex].shipSprite;
                }
            }
        }
        itemName.text = GameManager.Instance.ShipStore.shipTypes[skinIndex].name;
        selectButton.onClick.AddListener(FireItemSelectEvent);
        timeLimit = GameManager.Instance.ShipStore.shipTypes[skinIndex].WatchAgainTimeLimit;
        if (isTry)
        {
            TryButton.onClick.AddListener(() =>
            {
                tryPopup.gameObject.SetActive(true);
                // The last argument is true when no rewarded ad is loaded.
                if (AdManager.Instance.IsRewardedAdLoaded())
                {
                    tryPopup.ShowWheelPopup(itemImage[0].sprite, skinIndex, false);
                }
                else
                {
                    tryPopup.ShowWheelPopup(itemImage[0].sprite, skinIndex, true);
                }
                
            });
        }
        // The banner is only ever switched on here, when the item is new and Utils.SkinMenuCheck
        // is false.
        if (isNew && !Utils.SkinMenuCheck)
        {
            NewBanner.SetActive(true);
        }
    }

    protected virtual void OnEnable()
    {
        if (isTry)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable && !Opened)
            {
                TryButton.gameObject.SetActive(true);
                // Includes inactive children; any object named with "Icon" whose grandparent's
                // name contains "Condition" is hidden while the try button shows.
                Transform[] ts = GetComponentsInChildren<Transform>(true);
                foreach (Transform t in ts)
                {
                    if (t.gameObject.name.Contains("Icon"))
                    {
                        if (t.parent.parent.name.Contains("Condition"))
                        {
                            t.gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                TryButton.gameObject.SetActive(false);
            }
        }
    }
    #endregion
    #region Public Funcs
    /// <summary>
    /// Saves the unlock first, then raises selection so SkinCollection selects this item, then
    /// records the index and sends an analytics event named after the ship.
    /// </summary>
    public virtual void OpenItem()
    {
        Opened = true;
        FireItemSelectEvent();
        SkinCollection.Instance.IndexList.Add(skinIndex);
        
        //Analytics
        AnalyticManager.SendEvent(string.Format("Opened_Skin_{0}", GameManager.Instance.ShipStore.shipTypes[skinIndex].name));
    }

    /// <summary>
    /// Selected look: hover background, selected panel shown, select button hidden; DeselectItem
    /// reverses each step.
    /// </summary>
    public virtual void SelectItem()
    {
        itemBackImage.sprite = itemBackHoverSprite;
        selectedPanel.SetActive(true);
        selectButton.gameObject.SetActive(false);
    }

    public virtual void DeselectItem()
    {
        itemBackImage.sprite = itemBackSprite;
        selectedPanel.SetActive(false);
        selectButton.gameObject.SetActive(true);
    }
    #endregion
}
