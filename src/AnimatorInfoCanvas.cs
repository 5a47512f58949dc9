/*
 * Holds a shown/hidden flag; Show and Hide only flip isShowed and touch no objects.
 */
using UnityEngine;

[System.Serializable]
public class AnimatorInfoCanvas
{
    public bool isShowed;

    public void Show()
    {
        if (!isShowed)
        {
            isShowed = true;
        }
    }

    public void Hide()
    {
        if (isShowed)
        {
            isShowed = false;
        }
    }
}
