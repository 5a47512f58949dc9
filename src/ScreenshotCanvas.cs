/*
 * Shows CaptureScreenshot's last capture in a raw image; the back button opens the main menu
 * canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotCanvas : UICanvas
{
    public static ScreenshotCanvas instance;
    public RawImage screenshotImage;
    public Button backButton;

    void Awake()
    {
        instance = this;
        backButton.onClick.AddListener(() => UICanvasController.instance.OpenMainMenuCanvas());
    }

    public void OpenScreenshot()
    {
        // The texture is read at call time, so the image stays null until a capture has been
        // taken.
        screenshotImage.texture = CaptureScreenshot.instance.screenshot;
    }
}
