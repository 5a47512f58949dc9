/*
 * Skin menu screen that starts a game from either play button, or through a rewarded ad from the
 * start-bigger button, and logs an analytics event for each. ShowScreen, reached through
 * OpenSkinScreen when the controller opens the skin canvas, shows either the play-button group or
 * the start-bigger panel depending on whether the fleet's multiplePlay object is active. While
 * enabled, the screen is marked open in the Utils screen table, and pending unlocked skins
 * redirect to the congrats canvas.
 */
using UnityEngine;
using UnityEngine.UI;
public class SkinsScreen : UIScreen
{
    private static SkinsScreen _instance;

    public Button playButton;
    public GameObject startBiggerPanel;
    public Button startButton;
    public Button skinStartBiggerButton;
    public Button closeButton;

    public PlayerFleet playerFleet;

    public static SkinsScreen Instance
    {
        get { return _instance; }
    }

    protected override void Start()
    {
        base.Start();
		
        playButton.onClick.AddListener(() => Handle_PlayButtonClick());
        startButton.onClick.AddListener(() => Handle_PlayButtonClick());

        skinStartBiggerButton.onClick.AddListener(() => Handle_StartBiggerButtonClick());
        closeButton.onClick.AddListener(() => { UICanvasController.instance.OpenMainMenuCanvas(); });
    }
    protected override void OnEnable()
    {
        base.OnEnable();

        // When this runs inside the controller's switch to the skin canvas, pending skins start a
        // nested switch to the congrats canvas.
        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            UICanvasController.instance.OpenCongratsCanvas();
        }

        // Marks the skin screen as open; OnDisable clears the mark when the screen is hidden.
        if (!Utils.SkinMenuCheck && !Utils.instance.UIScreensEnableCheck[Utils.UIScreens.SkinScreen])
        {
            Utils.instance.UIScreensEnableCheck[Utils.UIScreens.SkinScreen] = true;
        }

    }

    void AdManager_OnIncentivizedAdWatched(AdManager.RewardedAdFrom from, FyberPlugin.AdStatus status, AdManager.RewardedVideoResult result)
    {
        startBiggerPanel.SetActive(false);
        playButton.gameObject.SetActive(true);
        // The panel is reset for every result, but only a fully watched ad from the big button
        // starts the game.
        if (from == AdManager.RewardedAdFrom.BigButton)
        {
            if (result == AdManager.RewardedVideoResult.CLOSE_FINISHED)
            {
                MainMenuScreen.Instance.StartGame();
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Utils.instance.UIScreensEnableCheck[Utils.UIScreens.SkinScreen] = false;
    }

    void AdManager_OnRewardedAdRemoved()
    {
        startBiggerPanel.SetActive(false);
        playButton.gameObject.SetActive(true);

    }


    public void ShowScreen()
    {
        // Exactly one of the two is visible: the play-button group when multiplePlay is inactive,
        // the start-bigger panel when it is active.
        playButton.transform.parent.gameObject.SetActive(!playerFleet.multiplePlay.activeSelf);
        startBiggerPanel.SetActive(playerFleet.multiplePlay.activeSelf);
    }

    public void OpenSkinScreen()
    {
        ShowScreen();
    }

    void Handle_PlayButtonClick()
    {
        MainMenuScreen.Instance.StartGame();
        AnalyticManager.SendEvent(AnalyticManager.PlayButtonClickedSkinMenu);
    }

    void Handle_StartBiggerButtonClick()
    {
        AnalyticManager.SendEvent(AnalyticManager.StartBiggerButtonClickedSkinMenu);
        // Starting the game is left to PlayerFleet's AdManager_OnIncentivizedAdWatched, which
        // respawns bigger only for a finished BigButton ad.
        AdManager.Instance.RequestRewardedAd();
        AdManager.Instance.ShowRewardedAd(AdManager.RewardedAdFrom.BigButton);
        // The panel goes back to the play button right after the ad is shown, whatever the ad's
        // outcome.
        startBiggerPanel.SetActive(false);
        playButton.gameObject.SetActive(true);
    }
}
