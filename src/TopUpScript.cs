/*
 * Top-up form. OnEnable shows either a login panel or a cleared input form, depending on
 * NetworkManager's login state. The operator toggles call OnChangeOperator, and OnTopUp validates
 * the fields in a fixed order. When the fields pass, StartTopUp posts a JSON request with a Basic
 * Authorization header and shows the server's message in the result panel. Validation errors are
 * shown in the shared PopUpMessage popup under CanvasGlobal. MapCamera.instance.isUiShow is set
 * while the form is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopUpScript: MonoBehaviour
{

    public InputField phNumberField;
    public InputField topUpCodeField;
    public Text resultText;
    public Text operatorNameText;
    public GameObject topUpInputUI;
    public GameObject resultUI;
    public GameObject loginFacebook;

    public GameObject butOK;

    public ToggleGroup toggleGroup;
    public string phoneNumber;
    public string topUpCode;
    /// <summary>
    /// 0 means no operator is chosen, and OnTopUp refuses to send in that case.
    /// </summary>
    public int operator_id = 0;
    

    public Toggle[] toggles;

    public GameObject topUp;
    private void OnEnable()
    {
        MapCamera.instance.isUiShow = true;
        // When not logged in, only the login panel is shown, and the form keeps its old values.
        if (!NetworkManager.THIS.IsLoggedIn)
        {
            loginFacebook.SetActive(true);
            resultUI.SetActive(false);
            topUpInputUI.SetActive(false);
            return;
        }
        loginFacebook.SetActive(false);
        resultUI.SetActive(false);
        topUpInputUI.SetActive(true);
        phNumberField.text = string.Empty;
        topUpCodeField.text = string.Empty;
        foreach (var toggle in toggles)
        {
            toggle.isOn = false;
        }
        operatorNameText.text = "-";
        operator_id = 0;
        // Set only after the toggles are cleared, because a group that disallows switch-off can
        // refuse to turn its last toggle off. OnDisable re-allows switch-off so the next clearing
        // works.
        toggleGroup.allowSwitchOff = false;
    }

    public void OnDisable()
    {
        MapCamera.instance.isUiShow = false;
        toggleGroup.allowSwitchOff = true;
    }

    /// <summary>
    /// Ids 1 to 4 set operator_id and the shown operator label. Any other id leaves the previous
    /// choice in place.
    /// </summary>
    public void OnChangeOperator(int id)
    {
        switch(id)
        {

            case 1:
                operator_id = 1;
                operatorNameText.text = "MPT";
                break;
            case 2:
                operator_id = 2;
                operatorNameText.text = "Ooredoo";
                break;
            case 3:
                operator_id = 3;
                operatorNameText.text = "Telenor";
                break;
            case 4:
                operator_id = 4;
                operatorNameText.text = "MEC";
                break;
            
            default:
                break;
        }
        Debug.Log(operator_id);
    }

    public void OnShowGemShop()
    {
        //Button Sound
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.click);


        GameObject.Find("CanvasGlobal").transform.Find("GemsShop").gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Turns the toggles off but leaves operator_id and its label as they were.
            foreach (var toggle in toggles)
            {
                toggle.isOn = false;
            }
            
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.gameObject.SetActive(false);
        }

    }


   
    /// <summary>
    /// Returns true at the first '-' or '.'. Every other character passes, and an empty string
    /// returns false.
    /// </summary>
    public bool CheckSpecialCharacter(string str)
    {
        foreach (char item in str)
        {
            if (item == '-' || item == '.')
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The checks run in order: forbidden characters in either field, then no operator, then a
    /// phone shorter than 9 characters, then a code shorter than 16. The first failure fills the
    /// popup and stops. For example, "091234" with an operator chosen fails the phone-length check.
    /// Lengths count characters, not digits.
    /// </summary>
    public void OnTopUp()
    {


        topUpCode = topUpCodeField.text;
        phoneNumber = phNumberField.text;

        

        if (CheckSpecialCharacter(topUpCode) || CheckSpecialCharacter(phoneNumber))
        {
            // GameObject.Find only finds active objects, so CanvasGlobal must be active.
            // transform.Find also reaches the inactive PopUpMessage child.
            GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").gameObject.SetActive(true);
            GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").GetComponent<PopupScript>().popUpText.text = "zkef;eHygwf (odkY) aiGjznfhuk'f rSm;,Gif;aeygonf";
            return;
        }
        if (operator_id == 0)
        {
            GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").gameObject.SetActive(true);
            GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").GetComponent<PopupScript>().popUpText.text = "atmfya&wm a&G;cs,fyg";
            return;
        }

        if (phoneNumber.Length < 9)
        {
            GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").gameObject.SetActive(true);

            GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").GetComponent<PopupScript>().popUpText.text = "zkef;eHygwfudk *Pef; 9vHk; tenf;qHk;jznfhyg";
            return;
        }

        if (topUpCode.Length < 16)
        {
            GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").gameObject.SetActive(true);

            GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").GetComponent<PopupScript>().popUpText.text = "aiGjznfhuk'f udk *Pef; 16vHk; tenf;qHk;jznfhyg";
            return;
        }
        Debug.Log("Phone Number : " + phoneNumber + "\nOperator id : " + operator_id);
        
        GameObject.Find("CanvasGlobal").transform.Find("GemsShop").gameObject.SetActive(false);

        
        topUpInputUI.SetActive(true);
        resultUI.SetActive(false);
        // StartTopUp swaps the panels again at once, hiding the input and showing the result
        // panel.
        StartCoroutine(StartTopUp());
    }



   

    //To Authentication with a Username and Password
    private string Authenticate(string username, string password)
    {
        // Builds an HTTP Basic header value: "user:pass" as ASCII bytes, Base64-encoded, after
        // "Basic ". For example, "a:b" gives "Basic YTpi".
        string auth = username + ":" + password;
        auth = System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(auth));
        auth = "Basic " + auth;
        return auth;
    }

    IEnumerator StartTopUp()
    {
        // OK stays hidden until a reply arrives, so the result panel cannot be dismissed
        // mid-request.
        butOK.SetActive(false);
        topUpInputUI.SetActive(false);
        resultUI.SetActive(true);
        resultText.text = "cPapmifhyg...";
        string link = "https://games.example/api/user/submit_topup_code";
        RalleZa.ClientModels.TopUpRequest request = new RalleZa.ClientModels.TopUpRequest() { topup_code = topUpCode, operatorid = operator_id, phone_number = phoneNumber };
        string jsonString = JsonUtility.ToJson(request);

        string Basic = Authenticate("YOUR_API_USERNAME", "YOUR_API_PASSWORD");//Basic Authtication 

        Dictionary<string, string> header = new Dictionary<string, string>();
        header.Add("Authorization", Basic);//Basic Authentication
        header.Add("Content-Type", "application/json");

        byte[] body = System.Text.Encoding.UTF8.GetBytes(jsonString);

        // Passing a body makes this a POST, and yielding the WWW waits for it to finish.
        WWW www = new WWW(link, body, header);
        yield return www;
        if (www.error == null)
        {
            resultText.text = "aiGjznfhjcif; atmifjrifygonf";
        }

        // The server message replaces the success text set above, and an error reply is parsed the
        // same way; a reply that is empty or not JSON shows the request's error instead.
        RalleZaCommonResult commonResult = null;
        try
        {
            commonResult = JsonUtility.FromJson<RalleZaCommonResult>(www.text);
        }
        catch (System.ArgumentException)
        {
        }


        resultText.text = commonResult != null ? commonResult.message : www.error;


        // Shown again after every outcome, whether the request succeeded or failed.
        butOK.SetActive(true);

        Debug.Log(www.text);
        www.Dispose();
    }

    /// <summary>
    /// Hides the TopUp object under CanvasGlobal by name, while OnClose hides this object. Either
    /// one runs OnDisable.
    /// </summary>
    public void OnCloseUI()
    {



        GameObject.Find("CanvasGlobal").transform.Find("TopUp").gameObject.SetActive(false);

    }
    public void OnClose()
    {
        this.gameObject.SetActive(false);
    }




}
