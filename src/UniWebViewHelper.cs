using UnityEngine;

public class UniWebViewHelper {

    /// <summary>
    /// Height of current game screen.
    /// </summary>
    public static int screenHeight {
        get {
            return Screen.height;
        }
    }

    /// <summary>
    /// Width of current game screen.
    /// </summary>
    public static int screenWidth {
        get {
            return Screen.width;
        }
    }

    /// <summary>
    /// The scale of screen. The unit of width and height in UniWebView. 1 for non-retina and 2 for retina.
    /// </summary>
    public static int screenScale {
        // Fixed at 1 on every device.
        get {
            return 1;
        }
    }
    /// <summary>
    /// Generates a string for loading web content file in StreamingAssets folder inside Unity app bundle.
    /// Use this function only when you need to display a file as web content and need to generate the url string by not write by hand.
    /// </summary>
    /// <returns>The formatted string of URL for Android platform.</returns>
    /// <param name="path">Path of the file in StreamingAssets folder. For "StreamingAssets/index.html", use "index.html" instead.</param>
    public static string streamingAssetURLForPath (string path)
    {
        return "file:///android_asset/" + path;
    }
}
