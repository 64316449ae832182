/*
 * A message popup with OK, Quit and Cancel buttons. Enabling it sets MapCamera.instance.isUiShow.
 * Disabling it clears that flag and isInfoShow.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupScript : MonoBehaviour
{
	public Text popUpText;
	public GameObject butOk, butQuit, butCancle;
	void Start ()
    {
		
	}
	
	void Update ()
    {
        if( Input.GetKeyDown(KeyCode.Escape) )
        {
            this.gameObject.SetActive(false);
            MapCamera.instance.isUiShow = false;
        }
	}

    void OnEnable()
    {
        MapCamera.instance.isUiShow = true;
    }
    /// <summary>
    /// Runs however the popup is hidden, including Escape and OK, so the map camera flags are
    /// always cleared.
    /// </summary>
    void OnDisable()
    {
        MapCamera.instance.isUiShow = false;
        MapCamera.instance.isInfoShow = false;
    }

    /// <summary>
    /// Restores the OK-only layout, so the next message does not show the quit buttons left by
    /// OnQuit.
    /// </summary>
    public void OnClickOK()
    {
        butOk.SetActive(true);
        butQuit.SetActive(false);
        butCancle.SetActive(false);
        MapCamera.instance.isUiShow = false;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches to the quit prompt: the OK button is hidden, Quit and Cancel are shown, and the
    /// text is replaced.
    /// </summary>
    public void OnQuit()
    {
        butOk.SetActive(false);
        popUpText.text  = "aocsmNyDvm;";
        butQuit.SetActive(true);
        butCancle.SetActive(true);
    }

    public void OnClickQuit()
    {
        Application.Quit();
    }

}
