/*
 * Shows a web view panel and its close button when OnClickNoti is called, and hides both through
 * OnClickClose, which the Escape key also triggers. Both paths write MapCamera.instance.isUiShow,
 * and closing also destroys the scene object named WebViewObject.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{
    

    public GameObject webView;
    public GameObject butClose;
    public RectTransform rect;
    void Start () 
    {
        butClose.SetActive(false);
    }
    void OnGUI() 
    {
    }
  

    void Update()
    {

        if( Input.GetKeyDown(KeyCode.Escape) )
        {
            MapCamera.instance.isUiShow = false;
            OnClickClose();
        }
    }

    public void OnClickNoti()
    {
        MapCamera.instance.isUiShow = true;
        webView.SetActive(true);
        butClose.SetActive(true);
        
    }
    public void OnClickClose()
    {
        webView.SetActive(false);
        butClose.SetActive(false);
        MapCamera.instance.isUiShow = false;
        Destroy( GameObject.Find("WebViewObject") );
    }

}
