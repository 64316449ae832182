/*
 * Relays a Facebook login into the game. CallFBLogin calls FB.LogIn, and AuthCallback copies the
 * account into NetworkManager and the static friend list, hides the login panel, shows a waiting
 * popup and then hands the access token to the login manager. The class also sends app requests
 * and loads profile pictures into Images by coroutine. Awake stores the instance in THIS so other
 * code can reach it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

/// <summary>
/// Signs the player in with Facebook, then with the game server; invites friends and loads profile pictures.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    public static FacebookManager THIS;
    public static List<string> friendIdList = new List<string>();

    void Awake()
    {
        THIS = this;
    }

    /// <summary>
    /// The LoginFacebook panel's button.
    /// </summary>
    public void CallFBLogin()
    {
        FB.LogIn(AuthCallback);
    }

    /// <summary>
    /// A cancelled login returns before anything is stored or any panel changes.
    /// </summary>
    void AuthCallback(LoginResult result)
    {
        if (result.Cancelled)
        {
            Debug.Log("User cancelled login");
            return;
        }
        FacebookAccount account = result.Account;
        NetworkManager.facebookUserID = account.userId;
        NetworkManager.THIS.fbName = account.name;
        NetworkManager.THIS.gender = account.gender;
        NetworkManager.THIS.ppLink = account.pictureURL;
        // The friend ids are copied into a new list, which replaces any list left from an earlier
        // login.
        friendIdList = new List<string>(account.friendIds);

        Transform canvas = GameObject.Find("CanvasGlobal").transform;
        canvas.Find("LoginFacebook").gameObject.SetActive(false);
        PopupScript popup = canvas.Find("PopUpMessage").GetComponent<PopupScript>();
        popup.popUpText.text = "Logging in...";
        popup.butOk.SetActive(false);
        popup.gameObject.SetActive(true);

        // The server login runs last, once the popup is up, with an empty title id.
        NetworkManager.loginManager.LoginWithFB(account.accessToken, string.Empty);
    }

    public void InviteFriend()
    {
        FB.AppRequest("Come and play with me!");
    }

    public void GetLeaderboardPictureByURL(string url, Image image)
    {
        StartCoroutine(LoadPicture(url, image));
    }

    IEnumerator LoadPicture(string url, Image image)
    {
        WWW www = new WWW(url);
        yield return www;
        // On an error the image keeps its current sprite, and the request is disposed in both
        // cases.
        if (www.error == null)
        {
            Texture2D texture = www.texture;
            image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        www.Dispose();
    }
}
