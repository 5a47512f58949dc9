// Stand-in of the sharing utility of Ultimate Mobile (UM_ShareUtility): what is shared is printed.
using UnityEngine;

public static class UM_ShareUtility
{
    public static void ShareMedia(string text, string url)
    {
        Debug.Log("Share: " + text + " " + url);
    }

    public static void TwitterShare(string text, Texture2D image)
    {
        Debug.Log("Share on Twitter: " + text + (image != null ? " with image " + image.name : ""));
    }

    public static void FacebookShare(string text, Texture2D image)
    {
        Debug.Log("Share on Facebook: " + text + (image != null ? " with image " + image.name : ""));
    }
}
