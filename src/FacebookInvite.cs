/*
 * Starts a friend invite when NetworkManager reports a login; otherwise opens the LoginFacebook
 * panel under CanvasGlobal.
 */
using UnityEngine;
using UnityEngine.UI;
using RalleZa;


public class FacebookInvite : MonoBehaviour
{
    public void Invite()
    {
        if (!NetworkManager.THIS.IsLoggedIn)
        {
            GameObject.Find("CanvasGlobal").transform.Find("LoginFacebook").gameObject.SetActive(true);
        }
        else
        {
            FacebookManager.THIS.InviteFriend();
        }
    }
}
