/*
 * Keeps a single instance that switches between screen objects, tracks the current and previous
 * screen types, and raises OnScreenChanged for each switch made through ChangeScreen. Each switch
 * activates the new screen object and deactivates the one opened before it. At start the first
 * screen is skipped when a best session time is stored, and a player death also returns to the
 * main menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenController : MonoBehaviour
{
    public static UIScreenController instance = null;
    UIScreenType previousScreenType;
    UIScreenType currentScreenType;
    public GameObject firstScreen;
    public GameObject skinScreen;
	public GameObject congratsScreen;
    public GameObject mainScreen;
    public GameObject gameScreen;
    public GameObject loadingScreen;

    /// <summary>
    /// The screen object that ChangeScreen last opened; it is deactivated on the next switch.
    /// </summary>
    GameObject opened;

    public string storePageURL = "http://www.google.com";
    public string storePageURLRate = "http://www.google.com";

    public UIScreenType PreviousScreenType { get { return previousScreenType; } }
    public UIScreenType CurrentScreenType { get { return currentScreenType; } }


    public delegate void ScreenChangeEvent(UIScreenType current, UIScreenType previous);
    public static event ScreenChangeEvent OnScreenChanged;

    public void ChangeScreen(UIScreenType type, GameObject screenObject)
    {
        previousScreenType = currentScreenType;
        currentScreenType = type;
        // The new screen is activated before the event is raised, so components on it that
        // subscribe in OnEnable, such as UIScreen, receive this change.
        screenObject.SetActive(true);
        if (OnScreenChanged != null) OnScreenChanged(currentScreenType, previousScreenType);

        if (opened != null)
            opened.SetActive(false);

        opened = screenObject;
    }

    void Awake()
    {
        // A second copy destroys its own game object and keeps the first instance.
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
    }

    void OnEnable()
    {
        PlayerFleet.OnPlayerDead += OpenMainMenu;
    }

    void OnDisable()
    {
        PlayerFleet.OnPlayerDead -= OpenMainMenu;
    }

	void Start()
    {
        storePageURL = "http://play.google.com/store/apps/details?id=" + Application.identifier;
        storePageURLRate = "market://details?id=" + Application.identifier;

        if (GameManager.instance.bestSessionTime > 0)
        {
            firstScreen.SetActive(false);
            OpenMainMenu();
        }
        else
        {
            // Setting opened to the main screen makes the switch to the first screen deactivate
            // it.
            opened = mainScreen;
            OpenFirst();
        }
        
    }

    public void OpenMainMenu()
    {
        ChangeScreen(UIScreenType.Main, mainScreen);
    }

    public void OpenFirst()
    {
        ChangeScreen(UIScreenType.First, firstScreen);
    }

    public void OpenGame()
    {
        GameManager.instance.PlayerStartGameAnalytics();
        ChangeScreen(UIScreenType.Game, gameScreen);
    }

    public void OpenLoading(string message, float time, Action<bool> onComplete)
    {
        ChangeScreen(UIScreenType.Loading, loadingScreen);
        LoadingCanvas.instance.OpenLoading(message, time, onComplete);
    }

    public void OpenCongrats()
    {
        ChangeScreen(UIScreenType.Congrats, congratsScreen);
    }

    /// <summary>
    /// Swaps the object held in firstScreen without raising OnScreenChanged, so listeners do not
    /// learn of this change.
    /// </summary>
    public void ChangeCanvas(UIScreenType type, GameObject screenObject)
    {
        previousScreenType = currentScreenType;
        currentScreenType = type;

        if (firstScreen != null)
            firstScreen.SetActive(false);
        
        screenObject.SetActive(true);

        firstScreen = screenObject;
    }

}
