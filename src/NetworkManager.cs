/*
 * Holds the signed-in player's identity and the four static managers that other code uses to reach
 * the server. Awake sets THIS and, when NetworkController.instance has useZenralorNetwork on,
 * fills the managers with the Zenralor implementations. NetworkController.instance must therefore
 * be set before this Awake runs. When the flag is off, the managers keep whatever values they had
 * before.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's network identity, and the managers that the rest of the game calls the game server through.
/// </summary>
public class NetworkManager : MonoBehaviour
{
    public static NetworkManager THIS;

    public static string facebookUserID;
    public static string UserID;
    public static List<LeadboardPlayerData> leadboardList = new List<LeadboardPlayerData>();

    public static ILoginManager loginManager;
    public static IDataManager dataManager;
    public static ICurrencyManager currencyManager;
    public static IFriendsManager friendsManager;

    public bool IsLoggedIn;
    public string fbid;
    public string udid;
    public string bgid;
    public string fbName;
    public string gender;
    public string ppLink;

    void Awake()
    {
        THIS = this;
        if (NetworkController.instance.useZenralorNetwork)
        {
            loginManager = new ZenralorLoginManager();
            dataManager = new ZenralorDataManager();
            currencyManager = new ZenralorCurrencyManager();
            friendsManager = new ZenralorFriendManager();
        }
    }
}
