// Stand-in for the Facebook SDK (Facebook.Unity): sign-in hands back the account that the host set, and is
// cancelled when none is set; an app request (invite) is recorded.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class FacebookAccount
    {
        public string accessToken, userId, name, gender;
        public List<string> friendIds = new List<string>();

        public string pictureURL { get { return "https://graph.facebook.com/" + userId + "/picture"; } }
    }

    public class LoginResult
    {
        public bool Cancelled;
        public FacebookAccount Account;
    }

    public static class FB
    {
        /// <summary>The account that signs in; set by the host.</summary>
        public static FacebookAccount account;
        public static readonly List<string> appRequests = new List<string>();

        public static void LogIn(Action<LoginResult> callback)
        {
            callback(new LoginResult { Cancelled = account == null, Account = account });
        }

        public static void AppRequest(string message)
        {
            appRequests.Add(message);
        }
    }
}
