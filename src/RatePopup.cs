using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks for a rating once rate's session count and round length are reached. Later asks again
/// laterRate.AfterSession sessions after the choice; rate and close never ask again.
/// </summary>
public class RatePopup : MonoBehaviour
{
    public static RatePopup instance;
    public GameObject popup;
    public Button rateButton, laterButton, closeButton;

    const string prefsRateChoice = "Rate Choice"; // 0 not asked, 1 later, 2 rated or closed
    const string prefsRateChoiceSession = "Rate Choice Session";

    void Awake()
    {
        instance = this;
        rateButton.onClick.AddListener(() => { Utils.instance.OpenRatePage(); SaveChoice(2); });
        laterButton.onClick.AddListener(() => SaveChoice(1));
        closeButton.onClick.AddListener(() => SaveChoice(2));
    }

    public bool CanShowRate(float gameLength)
    {
        int choice = PlayerPrefs.GetInt(prefsRateChoice, 0);
        if (choice == 0)
            return Utils.instance.SessionCount >= Values.instance.rate.AfterSession && gameLength >= Values.instance.rate.MinGameTime;
        if (choice == 1)
            return Utils.instance.SessionCount >= PlayerPrefs.GetInt(prefsRateChoiceSession) + Values.instance.laterRate.AfterSession && gameLength >= Values.instance.laterRate.MinGameTime;
        return false;
    }

    public void ShowPopup()
    {
        popup.SetActive(true);
    }

    void SaveChoice(int choice)
    {
        PlayerPrefs.SetInt(prefsRateChoice, choice);
        PlayerPrefs.SetInt(prefsRateChoiceSession, Utils.instance.SessionCount);
        popup.SetActive(false);
    }
}
