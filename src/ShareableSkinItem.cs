/*
 * A skin item that is unlocked by sending the player to a social platform page rather than by
 * meeting a play condition. Start reads the platform from the ship store entry at skinIndex. While
 * the skin is locked, Start wires the open button to one of four coroutines and hides the select
 * controls and name; otherwise it restores the selected or deselected look. Each coroutine opens
 * the page and then waits 0.75 seconds, checking leftApp, which OnApplicationPause sets when the
 * app goes to the background. Each then unlocks the item, raises isOpen and shows the
 * congratulations canvas, but only if the skin is still locked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShareableSkinItem : SkinItem
{
    /// <summary>
    /// Replaced in Start by the ship store value for skinIndex, so any value set in the inspector
    /// does not last.
    /// </summary>
    public SkinPlatform platform;

    public Button openButton;
    public GameObject NameObj;
    #region Private Fields

    /// <summary>
    /// True while a page coroutine runs; the button listener ignores taps then, so a double tap
    /// starts only one routine.
    /// </summary>
    private bool pageOpening;

    /// <summary>
    /// Cleared at the start of each coroutine, so it records only a pause that happens during that
    /// routine's 0.75 second wait.
    /// </summary>
    private bool leftApp;

    /// <summary>
    /// Static, so it is shared by every instance; listeners receive the platform whose skin was
    /// just unlocked.
    /// </summary>
    public static System.Action<SkinPlatform> isOpen;
    #endregion
    private void FireIsOpen(SkinPlatform p)
    {
        if(isOpen != null)
        {
            isOpen.Invoke(p);
        }
    }

    private void Start()
    {
        platform = GameManager.Instance.ShipStore.shipTypes[skinIndex].skinPlatform;
        if (!Opened)
        {
            // The listener is added only if the skin is locked when Start runs; a platform other
            // than the four handled values makes the tap do nothing.
            openButton.onClick.AddListener(() =>
            {
                if(!pageOpening)
                {
                    if (platform == SkinPlatform.Facebook)
                    {
                        StartCoroutine(OpenFacebookPageRoutine());
                    }
                    else if (platform == SkinPlatform.Twitter)
                    {
                        StartCoroutine(OpenTwitterPageRoutine());
                    }
                    else if (platform == SkinPlatform.Youtube)
                    {
                        StartCoroutine(OpenYoutubePageRoutine());
                    }
                    else if (platform == SkinPlatform.Instagram)
                    {
                        StartCoroutine(OpenInstagramPageRoutine());
                    }
                }
                
            });

            // Hides the select button and the name so a locked skin cannot be picked; SelectItem
            // shows the name again.
            openButton.gameObject.SetActive(true);
            selectedPanel.SetActive(false);
            selectButton.gameObject.SetActive(false);
            NameObj.SetActive(false);
        }
        else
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
    }

    public override void SelectItem()
    {
        base.SelectItem();
        // The open button stays hidden once the skin is selected, on top of the base selected
        // look.
        openButton.gameObject.SetActive(false);
        NameObj.SetActive(true);
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            leftApp = true;
        }
    }
    public IEnumerator OpenFacebookPageRoutine()
    {
        pageOpening = true;
        leftApp = false;
        AnalyticManager.SendEvent(AnalyticManager.OpenFacebookPageForSkin);
        Utils.instance.OpenFacebookPage(true);
        yield return new WaitForSeconds(0.75f);
        // A pause during the wait is taken to mean the page opened; without one, the page is
        // opened a second time, followed by a short 0.1 second wait.
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Utils.instance.OpenFacebookPage(true);
            yield return new WaitForSeconds(0.1f);
        }
        pageOpening = false;
        // OpenItem saves Opened to PlayerPrefs, so a second pass through this routine does not
        // fire isOpen or the congrats canvas again.
        if(!Opened)
        {
            OpenItem();
            FireIsOpen(SkinPlatform.Facebook);
            UICanvasController.instance.OpenCongratsCanvas();
        }
    }
    /// <summary>
    /// Same steps as the Facebook routine, with the Twitter page, event and platform.
    /// </summary>
    public IEnumerator OpenTwitterPageRoutine()
    {
        pageOpening = true;
        leftApp = false;
        AnalyticManager.SendEvent(AnalyticManager.OpenTwitterPageForSkin);
        Utils.instance.OpenTwitterPage(true);
        yield return new WaitForSeconds(0.75f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Utils.instance.OpenTwitterPage(true);
            yield return new WaitForSeconds(0.1f);
        }
        pageOpening = false;
        if (!Opened)
        {
            OpenItem();
            FireIsOpen(SkinPlatform.Twitter);
            UICanvasController.instance.OpenCongratsCanvas();
        }
    }
    /// <summary>
    /// Same steps as the Facebook routine, with the YouTube page, event and platform.
    /// </summary>
    public IEnumerator OpenYoutubePageRoutine()
    {
        pageOpening = true;
        leftApp = false;
        AnalyticManager.SendEvent(AnalyticManager.OpenYoutubePageForSkin);
        Utils.instance.OpenYoutubePage(true);
        yield return new WaitForSeconds(0.75f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Utils.instance.OpenYoutubePage(true);
            yield return new WaitForSeconds(0.1f);
        }
        pageOpening = false;
        if (!Opened)
        {
            OpenItem();
            FireIsOpen(SkinPlatform.Youtube);
            UICanvasController.instance.OpenCongratsCanvas();
        }
    }
    /// <summary>
    /// Same steps as the Facebook routine, with the Instagram page, event and platform.
    /// </summary>
    public IEnumerator OpenInstagramPageRoutine()
    {
        pageOpening = true;
        leftApp = false;
        AnalyticManager.SendEvent(AnalyticManager.OpenInstagramPageForSkin);
        Utils.instance.OpenInstagramPage(true);
        yield return new WaitForSeconds(0.75f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Utils.instance.OpenInstagramPage(true);
            yield return new WaitForSeconds(0.1f);
        }
        pageOpening = false;
        if (!Opened)
        {
            OpenItem();
            FireIsOpen(SkinPlatform.Instagram);
            UICanvasController.instance.OpenCongratsCanvas();
        }
    }
}
