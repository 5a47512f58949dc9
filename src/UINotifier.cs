/*
 * Shows in-game notices on three UI slots: kill and death messages go through a queue and appear
 * one at a time, the border warning shows while the player is on the map edge, and leaving the map
 * starts a countdown on the danger slot. Fleet, player and screen events drive all of it; they are
 * subscribed in OnEnable and removed in OnDisable. Apart from the countdown text, ShowMessage and
 * HideMessage are the only writers of slot text and visibility. Returning to the first screen
 * empties the queue, stops both coroutines and hides every slot. SetMessagesPos4BannerAd resizes
 * and moves the slots for a banner ad layout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINotifier : MonoBehaviour
{
    public UIMessage normalMessage;
    public UIMessage warningMessage;
    public UIMessage dangerMessage;
    /// <summary>
    /// Pending kill and death notices; the head stays queued while it is on screen, so a non-empty
    /// queue means the message coroutine is running or should be restarted.
    /// </summary>
    Queue<NotifierMessage> messages;
    /// <summary>
    /// Built once in Start from MessageTimer, so later changes to that value do not change how long
    /// a message stays up.
    /// </summary>
    WaitForSeconds wfs;
    WaitForEndOfFrame wfeof;

    void Start()
    {
        // OnEnable runs before Start on the first enable, which is why OnEnable checks messages
        // for null.
        messages = new Queue<NotifierMessage>();
        wfeof = new WaitForEndOfFrame();
        wfs = new WaitForSeconds(Values.instance.MessageTimer);
    }

    void OnEnable()
    {
        Fleet.OnPlayerKillFleet += PlayerFleet_OnPlayerKillFleet;
        PlayerFleet.OnPlayerOutOfMap += PlayerFleet_OnPlayerOutOfMap;
        PlayerFleet.OnPlayerOnBorder += PlayerFleet_OnPlayerOnBorder;
        UIScreenController.OnScreenChanged += UIScreenController_OnScreenChanged;
        // Hiding the notifier stops its coroutine, so messages still queued are shown on its return.
        if (messages != null && messages.Count > 0) StartCoroutine("ShowMessageCoroutine");
    }

    void UIScreenController_OnScreenChanged(UIScreenType current, UIScreenType previous)
    {
        // Leaving play for the first screen drops every pending notice rather than showing it
        // later.
        if (current == UIScreenType.First)
        {
            if (messages != null) messages.Clear();
            StopCoroutine("ShowMessageCoroutine");
            StopCoroutine("ShowDangerCoroutine");
            HideMessage(normalMessage);
            HideMessage(warningMessage);
            HideMessage(dangerMessage);
        }
    }

    void OnDisable()
    {
        Fleet.OnPlayerKillFleet -= PlayerFleet_OnPlayerKillFleet;
        PlayerFleet.OnPlayerOutOfMap -= PlayerFleet_OnPlayerOutOfMap;
        PlayerFleet.OnPlayerOnBorder -= PlayerFleet_OnPlayerOnBorder;
        UIScreenController.OnScreenChanged -= UIScreenController_OnScreenChanged;
    }

    void PlayerFleet_OnPlayerOnBorder(bool onBorder)
    {
        // The warning is not queued: each border event overwrites or clears the warning slot
        // directly.
        if(onBorder) ShowMessage(warningMessage, new NotifierMessage(NotifierType.Warning, "Warning! Return The Field", string.Empty));
        else HideMessage(warningMessage);
    }

    void PlayerFleet_OnPlayerOutOfMap(bool outOfMap)
    {
        // Started by name, so the name stops it: the countdown of an earlier exit is stopped on
        // return, and cannot hide a later one.
        if (outOfMap) StartCoroutine("ShowDangerCoroutine", new NotifierMessage(NotifierType.Danger, "Danger! Return The Field!", string.Empty));
        else { StopCoroutine("ShowDangerCoroutine"); HideMessage(dangerMessage); }
    }

    void PlayerFleet_OnPlayerKillFleet(string killerName, string victimName, int acquiredScore, int killerRank, int victimRank, bool isPlayer)
    {
        if(isPlayer)
        {
            string description = string.Empty;
            // A rank 1 victim shows the score as a multiple of 5, any other rank below 6 as a
            // multiple of 2: a score of 500 from rank 1 reads +100x5, 300 from rank 3 reads
            // +150x2, and 300 from rank 8 reads +300. Integer division drops any remainder.
            if (victimRank == 1) description = "+" + acquiredScore / 5 + "x5";
            else if (victimRank < 6) description = "+" + acquiredScore / 2 + "x2";
            else description = "+" + acquiredScore;
            messages.Enqueue(new NotifierMessage(NotifierType.Message, "You killed " + victimName + "!", description));
        }
        else if(killerName == null)
        {
            // A null killer name gets the annihilated text instead of a named killer.
            messages.Enqueue(new NotifierMessage(NotifierType.Message, string.Empty, "You are annihilated!"));
        }
        else
        {
            messages.Enqueue(new NotifierMessage(NotifierType.Message, string.Empty, killerName + " killed you!"));
        }
        // A count of one means the queue was empty just before this enqueue, so no message is up.
        if (messages.Count == 1)
        {
            StartCoroutine("ShowMessageCoroutine");
        }
    }

    IEnumerator ShowMessageCoroutine()
    {
        // Each message stays visible for MessageTimer seconds, and stays queued until it is hidden.
        while (messages.Count > 0)
        {
            ShowMessage(normalMessage, messages.Peek());
            yield return wfs;
            HideMessage(normalMessage);
            messages.Dequeue();
        }
    }
    IEnumerator ShowDangerCoroutine(NotifierMessage message)
    {
        // Counts down in unscaled time, so the timer runs even when the game time scale is slowed
        // or zero; with a timer of 3, the text goes 3.0 sec, 2.9 sec and so on until remaining
        // drops below zero.
        float remaining = Values.instance.OutOfMapTimer;
        ShowMessage(dangerMessage, message);
        dangerMessage.description.text = remaining.ToString("0.0") + " sec";
        while (remaining >= 0)
        {
            yield return wfeof;
            remaining -= Time.unscaledDeltaTime;
            dangerMessage.description.text = remaining.ToString("0.0") + " sec";
        }
        dangerMessage.description.text = 0 + " sec";
        HideMessage(dangerMessage);
    }

    /// <summary>
    /// Text is written before the slot is activated, so the slot never appears with its old text.
    /// </summary>
    void ShowMessage(UIMessage uiMessage, NotifierMessage message)
    {
        uiMessage.title.text = message.title;
        uiMessage.description.text = message.description;
        uiMessage.title.gameObject.SetActive(true);
        uiMessage.description.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the text as well as hiding it, so a slot that is activated elsewhere comes up empty.
    /// </summary>
    void HideMessage(UIMessage uiMessage)
    {
        uiMessage.title.gameObject.SetActive(false);
        uiMessage.description.gameObject.SetActive(false);
        uiMessage.title.text = string.Empty;
        uiMessage.description.text = string.Empty;
    }

    public void SetMessagesPos4BannerAd(int bannerAd)
    {
        // A value of 1 selects the banner layout: smaller fonts, the normal slot's parent moved
        // down 85, and the warning and danger parents moved down 705. Any other value restores the
        // default sizes and zero offsets.
        if (bannerAd == 1)
        {
            normalMessage.title.fontSize = 35;
            normalMessage.description.fontSize = 40;
            // The title's parent is moved first, then the title and description are placed by
            // their own offsets.
            normalMessage.title.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -85);
            normalMessage.title.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 15);
            normalMessage.description.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -40);

            warningMessage.title.fontSize = 33;
            warningMessage.description.fontSize = 49;
            warningMessage.title.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -705);
            dangerMessage.title.fontSize = 33;
            dangerMessage.description.fontSize = 49;
            dangerMessage.title.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -705);
        }
        else
        {
            normalMessage.title.fontSize = 48;
            normalMessage.description.fontSize = 64;
            normalMessage.title.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            normalMessage.title.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            normalMessage.description.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -80);

            warningMessage.title.fontSize = 48;
            warningMessage.description.fontSize = 64;
            warningMessage.title.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            dangerMessage.title.fontSize = 48;
            dangerMessage.description.fontSize = 64;
            dangerMessage.title.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
    }
}
