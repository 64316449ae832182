/*
 * Logs the player in with Facebook through RalleZaApi and records the game id it returns.
 * LoginWithFB sends the profile fields held by NetworkManager.THIS plus the device id. On success
 * it copies the ids into NetworkManager, marks the player logged in and hides the popup; on
 * refusal or error it shows a login-failure popup. IsYou then compares ids against the stored
 * ZenralorID.
 */
using UnityEngine;

using RalleZa.ClientModels;

public class ZenralorLoginManager : ILoginManager
{
    public string ZenralorID;

    public ZenralorLoginManager()
    {

    }

    public void LoginWithFB(string accessToken, string titleId)
    {

        // Name, gender and picture link are read from NetworkManager.THIS, so they must be filled
        // in before this call.
        LogInWithFacebookRequest _request = new LogInWithFacebookRequest
        {
            fb_name = NetworkManager.THIS.fbName,
            gender = NetworkManager.THIS.gender,
            ppurl = NetworkManager.THIS.ppLink,
            fbid = NetworkManager.facebookUserID,
            udid = SystemInfo.deviceUniqueIdentifier,
            access_token = accessToken,
        };

        Debug.Log("Calling Bagangame fb Login.");

        RalleZaApi.LoginWithFacebook(_request,

                                        (result) => {

            Debug.Log(result.fbid);

            // A reply that refuses the login fails the same way as a failed request.
            if (result.result != 1)
            {
                Debug.Log(result.message);
                GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").gameObject.GetComponent<PopupScript>().popUpText.text = "Login Fail!";
                GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").gameObject.GetComponent<PopupScript>().butOk.SetActive(true);
                MapCamera.instance.isUiShow = true;
                return;
            }

            // Until a login succeeds, ZenralorID is null, so IsYou matches only a null id.
            ZenralorID = result.bgid;

            Debug.Log("God Zenralor ID : " + result.bgid);
            Debug.Log("Device ID is : " + SystemInfo.deviceUniqueIdentifier);
            Debug.Log("Facebook ID : " + result.fbid);
            Debug.Log(result.message);
            // The static UserID and the instance bgid get the same id;
            // UpdatePlayerScoreForLeadboard matches leaderboard rows against the static one.
            NetworkManager.UserID = ZenralorID;
            NetworkManager.THIS.bgid = ZenralorID;
            NetworkManager.THIS.udid = SystemInfo.deviceUniqueIdentifier;
            NetworkManager.THIS.fbid = result.fbid;
            NetworkManager.THIS.IsLoggedIn = true;

            GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").GetComponent<PopupScript>().butOk.SetActive(true);
            GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").gameObject.SetActive(false);

            MapCamera.instance.isUiShow = false;
        },

                                        (error) => {
            Debug.Log(error.errorMsg);

            GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").gameObject.GetComponent<PopupScript>().popUpText.text = "Login Fail!";
            GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").gameObject.GetComponent<PopupScript>().butOk.SetActive(true);

            MapCamera.instance.isUiShow = true;
        }
        );
    }

    public void UpdateName(string userName)
    {
    }

    public bool IsYou(string bgid)
    {
        // String == compares by value, so any bgid with the same text as the stored id matches.
        if (bgid == ZenralorID) 
        {
            return true;
		}

        return false;
    }

}
