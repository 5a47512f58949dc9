/// <summary>
/// Names the analytics design events as constants and sends them. SendEvent hands the name,
/// unchanged, to GameAnalytics as a design event, so callers pass one of these constants or a
/// string built from one. Changing a value changes the name recorded by the service, and it no
/// longer matches events already sent under the old one.
/// </summary>
public static class AnalyticManager
{
    public const string PlayButtonClickedSkinMenu = "UI_Button_SM_Play";
    public const string StartBiggerButtonClickedSkinMenu = "UI_Button_SM_StartBigger";
    public const string StartBiggerButtonClicked = "UI_Button_MM_StartBigger";
    public const string OpenFacebookPageForSkin = "UI_Button_SM_FacebookPage";
    public const string OpenTwitterPageForSkin = "UI_Button_SM_TwitterPage";
    public const string OpenYoutubePageForSkin = "UI_Button_SM_YoutubePage";
    public const string OpenInstagramPageForSkin = "UI_Button_SM_InstagramPage";
    public const string ShareSkinOnTwitter = "UI_Button_CS_TwitterShare";
    public const string RevivePopup = "UI_Popup_Revive";
    public const string TrySkinPopup = "UI_Popup_TrySkin";
    /// <summary>
    /// The callers append the skin's ad limit, e.g. "UI_Popup_WatchAd2".
    /// </summary>
    public const string WatchAdPopup = "UI_Popup_WatchAd";
    public const string WatchAdButton = "UI_Button_WatchAd";

    public static void SendEvent(string name)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(name);
    }
}
