using UnityEngine;

public class CaptureScreenshot : MonoBehaviour
{
    public static CaptureScreenshot instance;
    /// <summary>
    /// The last capture, shown by ScreenshotCanvas.
    /// </summary>
    public Texture2D screenshot;

    void Awake()
    {
        instance = this;
    }

    public void TakeScreenshotWithLogo()
    {
        screenshot = new Texture2D(Screen.width, Screen.height);
    }
}
