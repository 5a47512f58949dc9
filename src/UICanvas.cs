/*
 * Base for canvases that listen to the controller's OnCanvasChanged while enabled, rendering
 * themselves when the new type matches theirs and hiding otherwise.
 */
using UnityEngine;

public class UICanvas : MonoBehaviour
{
    public UICanvasType type;
    public bool isSelected;
    public float animSpeed;
    /// <summary>
    /// Captured in Start so that Hide can undo any change made to animSpeed while the canvas was
    /// shown.
    /// </summary>
    protected float defaultAnimSpeed;

    // Use this for initialization
    void Start()
    {
        defaultAnimSpeed = animSpeed;
    }

    protected virtual void OnEnable()
    {
        UICanvasController.OnCanvasChanged += Handle_OnScreenChange;
    }

    protected virtual void OnDisable()
    {
        UICanvasController.OnCanvasChanged -= Handle_OnScreenChange;
    }

    protected virtual void Handle_OnScreenChange(UICanvasType current, UICanvasType previous)
    {
        if (current != type)
        {
            Hide();
        }
        else
        {
            Render();
        }
    }

    public virtual void Render()
    {
        isSelected = true;
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        // Only a selected canvas deactivates, so calling Hide on a canvas that was never rendered
        // leaves it untouched.
        if (isSelected)
        {
            animSpeed = defaultAnimSpeed;
            isSelected = false;
            gameObject.SetActive(false);
        }
    }
}
