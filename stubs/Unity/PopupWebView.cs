// Stand-in for the popup web view plug-in: CustomWebView creates an active object named "WebViewObject" that
// holds the URL and size; it renders nothing.
using UnityEngine;

public class PopupWebView : MonoBehaviour
{
    public string url;
    public int width, height;

    public static void CustomWebView(string url, bool showToolbar, int width, int height)
    {
        PopupWebView view = new GameObject("WebViewObject").AddComponent<PopupWebView>();
        view.url = url;
        view.width = width;
        view.height = height;
    }
}
