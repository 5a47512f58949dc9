/*
 * Shows a message on the loading canvas. After the given seconds of scaled game time, it calls the
 * callback with true; no path passes false.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class LoadingCanvas : UICanvas
{
    public static LoadingCanvas instance;
    public TextMeshProUGUI loadingText;

    void Awake()
    {
        instance = this;
    }

    public void OpenLoading(string message, float time, Action<bool> onComplete)
    {
        loadingText.text = message;
        StartCoroutine(LoadingCoroutine(time, onComplete));
    }

    IEnumerator LoadingCoroutine(float time, Action<bool> onComplete)
    {
        yield return new WaitForSeconds(time);
        // onComplete must not be null, or this throws after the wait has passed.
        onComplete(true);
    }
}
