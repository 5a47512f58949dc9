using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cycles the basic skin's colour over GameManager.colorList and keeps its index in "Player Color".
/// </summary>
public class ColorSelection : MonoBehaviour
{
    private static ColorSelection instance;
    public Image ColorBox;

    public static ColorSelection Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        // Needs GameManager's Awake to have filled colorList; MultipleSkinItem.Start then reads it.
        ShowColor(PlayerPrefs.GetInt(GameManager.prefsColor, 0));
    }

    public void getNextColor()
    {
        ShowColor((PlayerPrefs.GetInt(GameManager.prefsColor, 0) + 1) % GameManager.instance.colorList.Count);
    }

    public void getPrevColor()
    {
        int count = GameManager.instance.colorList.Count;
        ShowColor((PlayerPrefs.GetInt(GameManager.prefsColor, 0) + count - 1) % count);
    }

    void ShowColor(int index)
    {
        PlayerPrefs.SetInt(GameManager.prefsColor, index);
        ColorBox.color = GameManager.instance.colorList[index];
    }
}
