/* Stand-in for the MobileNativeShare plug-in (used by src/GameScreen.cs): a blank screenshot
 * texture of the screen's size; sharing prints what is shared. */
using UnityEngine;

public static class MobileNativeShare
{
    public static Texture2D CaptureScreenshot()
    {
        return new Texture2D(Screen.width, Screen.height);
    }

    public static void ShareTexture2D(Texture2D texture, string name, string text)
    {
        string image = texture == null ? "no image" : "image " + texture.width + "x" + texture.height;
        Debug.Log("MobileNativeShare: sharing " + image + " \"" + name + "\" with text \"" + text + "\"");
    }
}
