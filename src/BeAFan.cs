/*
 * Keeps one instance that shows a single social-platform follow button at a time and moves to the
 * next platform as shareable skins are opened. The visible button is saved in PlayerPrefs under
 * "CurrentButton", with a 0/1 clicked flag for each platform. Start restores the saved button.
 * ShareableSkinOpened runs from the static ShareableSkinItem.isOpen event and from every click
 * handler. It hides all four buttons, picks the next platform in the cycle Facebook → Twitter →
 * YouTube → Instagram → Facebook, and saves that choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeAFan : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static BeAFan instance;

    public Button beAFan, followOnTwitter, subscribeUsYoutube, followOnInstagram;
    public ShareableSkinItem FacebookSkinItem, TwitterSkinItem, YoutubeSkinItem, InstagramSkinItem;
    /// <summary>
    /// Holds a SkinPlatform name as text. The default "None" matches no platform, so Start shows
    /// the YouTube button.
    /// </summary>
    public string CurrentButton { get { return PlayerPrefs.GetString("CurrentButton", "None"); } set { PlayerPrefs.SetString("CurrentButton", value); } }
    public int FanSessionCount { get { return PlayerPrefs.GetInt("FanSessionCount", 0); } private set { PlayerPrefs.SetInt("FanSessionCount", value); } }
    public int SuperFanSessionCount { get { return PlayerPrefs.GetInt("SuperFanSessionCount", 0); } private set { PlayerPrefs.SetInt("SuperFanSessionCount", value); } }

    /// <summary>
    /// PlayerPrefs has no bool type, so each clicked flag is stored as 1 or 0, and any nonzero
    /// value reads as true. The three properties below follow the same pattern.
    /// </summary>
    public bool TwitterClicked
    {
        get
        {
            if (PlayerPrefs.GetInt("Twitter Clicked", 0) == 0)
                return false;
            else
                return true;
        }
        private set
        {
            if (value)
                PlayerPrefs.SetInt("Twitter Clicked", 1);
            else
                PlayerPrefs.SetInt("Twitter Clicked", 0);
        }
    }
    public bool FacebookClicked
    {
        get
        {
            if (PlayerPrefs.GetInt("Facebook Clicked", 0) == 0)
                return false;
            else
                return true;
        }
        private set
        {
            if (value)
                PlayerPrefs.SetInt("Facebook Clicked", 1);
            else
                PlayerPrefs.SetInt("Facebook Clicked", 0);
        }
    }
    public bool YoutubeClicked
    {
        get
        {
            if (PlayerPrefs.GetInt("Youtube Clicked", 0) == 0)
                return false;
            else
                return true;
        }
        private set
        {
            if (value)
                PlayerPrefs.SetInt("Youtube Clicked", 1);
            else
                PlayerPrefs.SetInt("Youtube Clicked", 0);
        }
    }
    public bool InstagramClicked
    {
        get
        {
            if (PlayerPrefs.GetInt("Instagram Clicked", 0) == 0)
                return false;
            else
                return true;
        }
        private set
        {
            if (value)
                PlayerPrefs.SetInt("Instagram Clicked", 1);
            else
                PlayerPrefs.SetInt("Instagram Clicked", 0);
        }
    }

    #region UNITY_METHODS
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    } 

    void Start()
    {
        // Subscribed for the object's whole lifetime and removed again in OnDestroy.
        ShareableSkinItem.isOpen += ShareableSkinOpened;

        beAFan.gameObject.SetActive(false);
        followOnTwitter.gameObject.SetActive(false);
        subscribeUsYoutube.gameObject.SetActive(false);
        followOnInstagram.gameObject.SetActive(false);

        // For example, a saved "Twitter" shows only followOnTwitter, while "None" or any unknown
        // text falls through to the YouTube button.
        if (CurrentButton == SkinPlatform.Facebook.ToString())
            beAFan.gameObject.SetActive(true);
        else if (CurrentButton == SkinPlatform.Twitter.ToString())
            followOnTwitter.gameObject.SetActive(true);
        else if (CurrentButton == SkinPlatform.Youtube.ToString())
            subscribeUsYoutube.gameObject.SetActive(true);
        else if (CurrentButton == SkinPlatform.Instagram.ToString())
            followOnInstagram.gameObject.SetActive(true);
        else
            subscribeUsYoutube.gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        ShareableSkinItem.isOpen -= ShareableSkinOpened;
    }
    
    /// <summary>
    /// Chooses which single button to show after a skin for platform p has been opened, then saves
    /// that choice in CurrentButton.
    /// </summary>
    void ShareableSkinOpened(SkinPlatform p)
    {
        // The handler is detached while its body runs and attached again at the end, so a call
        // from the event or from a click handler still leaves exactly one subscription.
        ShareableSkinItem.isOpen -= ShareableSkinOpened;

        // Every button starts hidden, so at most the one chosen below ends up visible.
        followOnTwitter.gameObject.SetActive(false);
        beAFan.gameObject.SetActive(false);
        subscribeUsYoutube.gameObject.SetActive(false);
        followOnInstagram.gameObject.SetActive(false);

        // When all four skins are open, the cycle moves on from the saved button, so a saved
        // Facebook shows Twitter. In that case every switch branch finds nothing unopened, so this
        // is the only button activated.
        if(TwitterSkinItem.Opened && YoutubeSkinItem.Opened && InstagramSkinItem.Opened && FacebookSkinItem.Opened)
        {
            if (CurrentButton == SkinPlatform.Facebook.ToString())
                followOnTwitter.gameObject.SetActive(true);
            else if (CurrentButton == SkinPlatform.Twitter.ToString())
                subscribeUsYoutube.gameObject.SetActive(true);
            else if (CurrentButton == SkinPlatform.Youtube.ToString())
                followOnInstagram.gameObject.SetActive(true);
            else if (CurrentButton == SkinPlatform.Instagram.ToString())
                beAFan.gameObject.SetActive(true);
            else
                subscribeUsYoutube.gameObject.SetActive(true);
        }

        // Otherwise it shows the first unopened platform after p in cycle order. For example, p =
        // Twitter with YouTube opened and Instagram not gives the Instagram button. If p's own
        // skin is the only one left unopened, no button is shown and CurrentButton keeps its
        // previous value.
        switch (p)
        {
            case SkinPlatform.Facebook:
                if (!TwitterSkinItem.Opened)
                    followOnTwitter.gameObject.SetActive(true);
                else if(!YoutubeSkinItem.Opened)
                    subscribeUsYoutube.gameObject.SetActive(true);
                else if (!InstagramSkinItem.Opened)
                    followOnInstagram.gameObject.SetActive(true);
                break;
            case SkinPlatform.Twitter:
                if(!YoutubeSkinItem.Opened)
                    subscribeUsYoutube.gameObject.SetActive(true);
                else if (!InstagramSkinItem.Opened)
                    followOnInstagram.gameObject.SetActive(true);
                else if (!FacebookSkinItem.Opened)
                    beAFan.gameObject.SetActive(true);
                break;
            case SkinPlatform.Youtube:
                if (!InstagramSkinItem.Opened)
                    followOnInstagram.gameObject.SetActive(true);
                else if (!FacebookSkinItem.Opened)
                    beAFan.gameObject.SetActive(true);
                else if (!TwitterSkinItem.Opened)
                    followOnTwitter.gameObject.SetActive(true);
                break;
            case SkinPlatform.Instagram:
                if (!FacebookSkinItem.Opened)
                    beAFan.gameObject.SetActive(true);
                else if (!TwitterSkinItem.Opened)
                    followOnTwitter.gameObject.SetActive(true);
                else if (!YoutubeSkinItem.Opened)
                    subscribeUsYoutube.gameObject.SetActive(true);
                break;
        }
        // At most one button is active at this point, so at most one of these assignments fires.
        // If none is active, the saved value is left unchanged.
        if (subscribeUsYoutube.gameObject.activeSelf)
            CurrentButton = SkinPlatform.Youtube.ToString();
        if (followOnInstagram.gameObject.activeSelf)
            CurrentButton = SkinPlatform.Instagram.ToString();
        if(beAFan.gameObject.activeSelf)
            CurrentButton = SkinPlatform.Facebook.ToString();
        if (followOnTwitter.gameObject.activeSelf)
            CurrentButton = SkinPlatform.Twitter.ToString();

        ShareableSkinItem.isOpen += ShareableSkinOpened;
    }
    #endregion UNITY_METHODS

    #region PUBLIC_METHODS

    /// <summary>
    /// A first click that does not come from the skin page unlocks the Facebook skin. The flag is
    /// then set and the button advances, whatever the path. Passing fromSkinPage skips the unlock
    /// and the congrats screen.
    /// </summary>
    public void BeAFanClicked(bool fromSkinPage = false)
    {
        if (!fromSkinPage && !FacebookClicked)
        {
            FacebookSkinItem.OpenItem();
            
            // The congrats screen opens only when IndexList has queued skin indices;
            // CongratsScreen takes them from the front of that list.
            if(SkinCollection.Instance.IndexList.Count > 0)
                UICanvasController.instance.OpenCongratsCanvas();
        }
        FacebookClicked = true;
        ShareableSkinOpened(SkinPlatform.Facebook);
    }
    /// <summary>
    /// Same flow as BeAFanClicked, applied to the Twitter skin and flag.
    /// </summary>
    public void FollowOnTwitterClicked(bool fromSkinPage = false)
    {
        if (!fromSkinPage && !TwitterClicked)
        {
            TwitterSkinItem.OpenItem();

            if (SkinCollection.Instance.IndexList.Count > 0)
                UICanvasController.instance.OpenCongratsCanvas();
        }
        TwitterClicked = true;
        ShareableSkinOpened(SkinPlatform.Twitter);
    }
    public void FollowOnYoutubeClicked(bool fromSkinPage = false)
    {
        if (!fromSkinPage && !YoutubeClicked)
        {
            YoutubeSkinItem.OpenItem();

            if (SkinCollection.Instance.IndexList.Count > 0)
                UICanvasController.instance.OpenCongratsCanvas();
        }
        YoutubeClicked = true;
        ShareableSkinOpened(SkinPlatform.Youtube);
    }
    public void FollowOnInstagramClicked(bool fromSkinPage = false)
    {
        if (!fromSkinPage && !InstagramClicked)
        {
            InstagramSkinItem.OpenItem();

            if (SkinCollection.Instance.IndexList.Count > 0)
                UICanvasController.instance.OpenCongratsCanvas();
        }
        InstagramClicked = true;
        ShareableSkinOpened(SkinPlatform.Instagram);
    }

    /// <summary>
    /// Values 1 to 4 select Facebook, Twitter, YouTube and Instagram; any other value does nothing.
    /// The coroutine runs on this component, so Unity stops it if this object is deactivated or
    /// destroyed.
    /// </summary>
    public void OpenPlatformPage(int platform)
    {
        if (platform == 1)
            StartCoroutine(FacebookSkinItem.OpenFacebookPageRoutine());
        else if (platform == 2)
            StartCoroutine(TwitterSkinItem.OpenTwitterPageRoutine());
        else if (platform == 3)
            StartCoroutine(YoutubeSkinItem.OpenYoutubePageRoutine());
        else if (platform == 4)
            StartCoroutine(InstagramSkinItem.OpenInstagramPageRoutine());
    }
    #endregion PUBLIC_METHODS
}
