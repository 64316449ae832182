using UnityEngine;

/// <summary>
/// Opens the notice list in a popup web view slightly smaller than the screen.
/// </summary>
public class WebViewScript : MonoBehaviour
{
    string url;
	// Use this for initialization
	void Start ()
    {
        if ( Central.instance != null )
        {
            url = Central.instance.notice_lists;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void OnNoti()
    {
        if (Central.instance != null)
        {
            // Read again on each open so a list loaded after Start is used; stays null if Central
            // never existed.
            url = Central.instance.notice_lists;
        }

        PopupWebView.CustomWebView(url, false, Screen.width - 40, Screen.height - 80);
    }
}
