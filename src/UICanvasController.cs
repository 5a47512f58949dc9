/*
 * Switches canvases through a single instance. Each Open method goes through ChangeCanvas, which
 * records the previous and current types, activates the target canvas and raises OnCanvasChanged
 * so UICanvas listeners render or hide. It then deactivates the canvas that was open before.
 * Player death leads to the screenshot or main menu canvas, and a return to the main menu from
 * play may show a rate popup or a short ad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UICanvasController : MonoBehaviour
{

	public static UICanvasController instance = null;

	public delegate void CanvasChangeEvent(UICanvasType current, UICanvasType previous);
	public static event CanvasChangeEvent OnCanvasChanged;

	private UICanvasType previousCanvasType, currentCanvasType;
	public UICanvasType PreviousCanvasType { get { return previousCanvasType; } }
	public UICanvasType CurrentCanvasType { get { return currentCanvasType; } }

	private GameObject opened;
	public GameObject firstCanvas;
	public GameObject mainCanvas;
	public GameObject skinCanvas;
	public GameObject congratsCanvas;
	public GameObject gameCanvas;
	public GameObject loadingCanvas;
	public GameObject exitCanvas;
	public GameObject screenshotCanvas;
	public GameObject connectionLost;
	public GameObject ratePopUp;

	public string storePageURL = "http://www.google.com";
	public string storePageURLRate = "http://www.google.com";

	private int adTimes = 1;
	WaitForSeconds delayGameScreen = new WaitForSeconds(2);
	WaitForSeconds delaySkinScreen = new WaitForSeconds(0.5f);

	void OnEnable()
	{
		PlayerFleet.OnPlayerDead += OpenMainMenuOrScreenshotCanvas;
	}

	void OnDisable()
	{
		PlayerFleet.OnPlayerDead -= OpenMainMenuOrScreenshotCanvas;
	}

	/// <summary>
	/// The first instance is kept, and any later copy destroys its whole GameObject, so the static
	/// instance always points to the first one.
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
	}

	void Start()
	{
		// Store links are rebuilt from the application identifier at start, replacing the
		// inspector values.
		storePageURL = "http://play.google.com/store/apps/details?id="+Application.identifier;
		storePageURLRate = "market://details?id="+Application.identifier;

		// A positive best session time marks a returning player, who goes straight to the main
		// menu; otherwise mainCanvas counts as opened so that OpenFirst deactivates it.
		if (GameManager.instance.bestSessionTime > 0)
		{
			firstCanvas.SetActive(false);
			OpenMainMenuCanvas();
		}
		else
		{
			opened = mainCanvas;
			OpenFirst();

		}
	}

	public void ChangeCanvas(UICanvasType type, GameObject screenObject)
	{
		previousCanvasType = currentCanvasType;
		currentCanvasType = type;

		// The target is activated before the event is raised, so its OnEnable has already
		// subscribed it and it receives its own Render call.
		screenObject.SetActive(true);
		if (OnCanvasChanged != null) OnCanvasChanged(currentCanvasType, previousCanvasType);

		// Canvases are compared by name, so reopening the same canvas leaves it active.
		if (opened != null && screenObject.name != opened.name)
		{
			opened.SetActive(false);
		}

		opened = screenObject;

		if (type == UICanvasType.Main)
		{
			if (previousCanvasType == UICanvasType.Screenshot ||
				previousCanvasType == UICanvasType.Game)
			{
				// The rate popup takes precedence, and the ad is only tried when the popup is not
				// shown.
				if (RatePopup.instance.CanShowRate(GameManager.instance.playerFleet.gameLenght))
				{
					RatePopup.instance.ShowPopup();
				}
				else if (GameManager.instance.playerFleet.gameLenght > 10 && Time.realtimeSinceStartup/60 >= adTimes)
				{
					GameManager.instance.ShowShortAd();
					adTimes += Convert.ToInt16(Time.realtimeSinceStartup / 60);
				}
			}
		}
	}

	public void OpenMainMenuCanvas()
	{
		ChangeCanvas(UICanvasType.Main, mainCanvas);

		// Pending unlocked skins switch straight on to the congrats canvas right after the main
		// menu opens.
		if(SkinCollection.Instance.IndexList.Count > 0)
        {
			instance.OpenCongratsCanvas();
        }
	}

	public void OpenFirst()
	{
		ChangeCanvas(UICanvasType.First, firstCanvas);
	}

	public void OpenMainMenuOrScreenshotCanvas()
	{
		if (GameManager.instance.screenShotTaken)
		{
			OpenScreenshotCanvas();
		}
		else
		{
			OpenMainMenuCanvas();
		}
	}

	public void OpenGame()
	{
		GameManager.instance.PlayerStartGameAnalytics();
		ChangeCanvas(UICanvasType.Game, gameCanvas);

		StartCoroutine(IncentivizedAdCoroutine(delayGameScreen));
	}

	public void OpenLoading(string message, float time, Action<bool> onComplete)
	{
		ChangeCanvas(UICanvasType.Loading, loadingCanvas);
		LoadingCanvas.instance.OpenLoading(message, time, onComplete);
	}

	public void OpenScreenshotCanvas()
	{
		ChangeCanvas(UICanvasType.Screenshot, screenshotCanvas);
		ScreenshotCanvas.instance.OpenScreenshot();
	}


	public void OpenSkinCanvas()
	{

		ChangeCanvas(UICanvasType.Skin, skinCanvas);
		StartCoroutine(IncentivizedAdCoroutine(delaySkinScreen));
		skinCanvas.GetComponent<SkinsScreen>().OpenSkinScreen();
	}

    public void OpenCongratsCanvas()
    {
		ChangeCanvas(UICanvasType.Congrats, congratsCanvas);
		congratsCanvas.GetComponent<Animator>().Play("CongratsPopupAnim");
		congratsCanvas.GetComponent<CongratsScreen>().ShowScreen();
    }
	/// <summary>
	/// Waits the given delay, then requests a rewarded ad only if none is loaded, so the game and
	/// skin screens preload one without re-requesting a loaded ad.
	/// </summary>
	IEnumerator IncentivizedAdCoroutine(WaitForSeconds _delay)
	{
		yield return _delay;
		if (!AdManager.Instance.IsRewardedAdLoaded())
		{
			AdManager.Instance.RequestRewardedAd();
		}
	}

}
