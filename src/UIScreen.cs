/*
 * AnimatorInfo plays an animator's Show or Hide state only when its isShowed flag changes, so
 * repeated calls do nothing. UIScreen follows screen change events: the screen whose type matches
 * the new one plays Show, and every other selected screen plays Hide.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AnimatorInfo
{
    public Animator anim;
    public bool isShowed;

    public void Show()
    {
        if (!isShowed)
        {
            isShowed = true;
            anim.Play("Show");
        }
    }

    public void Hide()
    {
        if (isShowed)
        {
            anim.Play("Hide");
            isShowed = false;
        }
    }
}


public class UIScreen : MonoBehaviour
{
    public UIScreenType type;
    public Animator screenAnim;
    public bool isSelected;
    public float animSpeed;
    protected float defaultAnimSpeed;

    protected virtual void Start()
    {
        // The inspector speed is kept so that Hide can restore it after animSpeed is changed for a
        // single show.
        defaultAnimSpeed = animSpeed;
    }

    protected virtual void OnEnable()
    {
        UIScreenController.OnScreenChanged += Handle_OnScreenChange;
    }

    protected virtual void OnDisable()
    {
        UIScreenController.OnScreenChanged -= Handle_OnScreenChange;
    }

    protected virtual void Handle_OnScreenChange(UIScreenType current, UIScreenType previous)
    {
        if (current != type) Hide();
        else Render();
    }

    public virtual void Render()
    {
        screenAnim.SetFloat("Speed", animSpeed);
        isSelected = true;
        screenAnim.Play("Show");
    }

    public virtual void Hide()
    {
        if (isSelected)
        {
            animSpeed = defaultAnimSpeed;
            screenAnim.SetFloat("Speed", animSpeed);
            screenAnim.Play("Hide");
            isSelected = false;
        }
    }
}
