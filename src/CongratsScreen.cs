/*
 * Shows newly unlocked skins one at a time, taking them from the front of
 * SkinCollection.Instance.IndexList. ShowScreen and ChangeStatus each read the first index, place
 * that ship's sprite in every container and its shareable texture in skinImage, then remove the
 * index. The close button calls ChangeStatus, which moves to the next queued skin and opens the
 * main menu once the queue is empty. The share buttons post the texture currently shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CongratsScreen : UIScreen
{
    public GameObject panel;

    public RawImage skinImage;

    public Image[] SkinContainer;

    public Button closeButton, fbButton, twButton;

    private Texture2D tex;
    private string nameOfSkin;

    /// <summary>
    /// The close button is wired to ChangeStatus, so it advances through the queue instead of
    /// simply hiding the panel.
    /// </summary>
    public void Awake ()
    {
        closeButton.onClick.AddListener(ChangeStatus);
        fbButton.onClick.AddListener(ShareOnFacebook);
        twButton.onClick.AddListener(ShareOnTwitter);
    }

    /// <summary>
    /// Example: with IndexList [5, 2], ship 5 is shown and the list becomes [2]. An empty list
    /// leaves the previous contents in place.
    /// </summary>
    public void ShowScreen()
    {
        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            for (int i = 0; i < SkinContainer.Length; i++)
            {
                // Only container 0 reads the ship data; every other container copies its sprite,
                // so all of them show the same skin.
                if (i == 0)
                    SkinContainer[i].sprite = GameManager.Instance.ShipStore.shipTypes[SkinCollection.Instance.IndexList[0]].Texture2Sprite;
                else
                {
                    SkinContainer[i].sprite = SkinContainer[0].sprite;
                }
            }
            skinImage.texture = GameManager.Instance.ShipStore.shipTypes[SkinCollection.Instance.IndexList[0]].shareableShip;
            nameOfSkin = GameManager.Instance.ShipStore.shipTypes[SkinCollection.Instance.IndexList[0]].name;
            SkinCollection.Instance.IndexList.RemoveAt(0);
        }
        else
            return;
    }

    /// <summary>
    /// Continuing the example, the first close shows ship 2 and empties the list, and the second
    /// close opens the main menu.
    /// </summary>
    public void ChangeStatus()
    {
        if(SkinCollection.Instance.IndexList.Count > 0)
        {
            for (int i = 0; i < SkinContainer.Length; i++)
            {
                if (i == 0)
                    SkinContainer[i].sprite = GameManager.Instance.ShipStore.shipTypes[SkinCollection.Instance.IndexList[0]].Texture2Sprite;
                else
                {
                    SkinContainer[i].sprite = SkinContainer[0].sprite;
                }
            }
            skinImage.texture = GameManager.Instance.ShipStore.shipTypes[SkinCollection.Instance.IndexList[0]].shareableShip;
            nameOfSkin = GameManager.Instance.ShipStore.shipTypes[SkinCollection.Instance.IndexList[0]].name;
            SkinCollection.Instance.IndexList.RemoveAt(0);
        }
        else
        {
            UICanvasController.instance.OpenMainMenuCanvas();
        }
    }

    public void ShareOnTwitter()
    {
        // Sharing happens only once a texture has been assigned. The explicit cast throws if that
        // texture is not a Texture2D.
        if (skinImage.texture != null)
        {
            UM_ShareUtility.TwitterShare("Hey! Check out #shootersio. I've got a new skin! http://www.game.example", (Texture2D)skinImage.texture);
            AnalyticManager.SendEvent(AnalyticManager.ShareSkinOnTwitter);
        }
    }

    public void ShareOnFacebook()
    {
        // Unlike ShareOnTwitter, no analytics event is sent here.
        if (skinImage.texture != null)
        {
            UM_ShareUtility.FacebookShare("Hey! Check out #shootersio. I've got a new skin! http://www.game.example", (Texture2D)skinImage.texture);
        }
    }
}
