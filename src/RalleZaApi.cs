/*
 * Each method maps one server operation to a RalleZaWWW.LinkType and hands the request and both
 * callbacks to RalleZaWWW.MakeApiCall. LoginWithFacebook and GetFriends always send. Every other
 * method first checks NetworkManager.THIS.IsLoggedIn and returns at once when it is false. In that
 * case neither callback is ever called, so a caller waiting on one gets no answer.
 */
using System;
using UnityEngine;
using RalleZa.ClientModels;

/// <summary>
/// Static entry points for each server request. Each picks a LinkType and hands the request to
/// RalleZaWWW, which posts it as JSON and calls back on the main thread.
/// </summary>
public class RalleZaApi : MonoBehaviour {

    /// <summary>
    /// The result type is the base RalleZaCommonResult, so only result, message, fbid and bgid are
    /// parsed from the reply.
    /// </summary>
    public static void LoginWithFacebook(LogInWithFacebookRequest request, 
        Action<RalleZaCommonResult> actionCallback, 
        Action<LoginError> errorCallback) {
		RalleZaWWW.LinkType type = RalleZaWWW.LinkType.FACEBOOK_LOGIN;
        RalleZaWWW.MakeApiCall(type, request, actionCallback, errorCallback);
    }

	public static void LoginWithGoogle(LoginWithGoogleRequest request, 
    	Action<RalleZaCommonResult> actionCallback, 
    	Action<LoginError> errorCallback) { 
		// Only proceeds for a user who is already logged in; otherwise it returns with no
		// callback.
		if(! NetworkManager.THIS.IsLoggedIn) {
			return;
		}
		// GetFullLink has no key for GOOGLE_LOGIN, so the link stays empty even after the central
		// fetch and Post ends after logging, with no callback.
		RalleZaWWW.LinkType type = RalleZaWWW.LinkType.GOOGLE_LOGIN; 
        RalleZaWWW.MakeApiCall(type, request, actionCallback, errorCallback); 
    }

	public static void GetFriends(GetFriendListRequest request, 
        Action<GetFriendResult> actionCallback,
        Action<LoginError> errorCallback) { 
		RalleZaWWW.LinkType type = RalleZaWWW.LinkType.FRIEND_DATA;
        RalleZaWWW.MakeApiCall(type, request, actionCallback, errorCallback); 
    }

	public static void GetGemBooster(GetGemBoosterRequest request, 
        Action<GetGemBoostResult> actionCallback, 
        Action<LoginError> errorCallback) { 
		if(! NetworkManager.THIS.IsLoggedIn) {
			return;
		}
		RalleZaWWW.LinkType type = RalleZaWWW.LinkType.GET_GEM_BOOST; 
        RalleZaWWW.MakeApiCall(type, request, actionCallback, errorCallback); 
    }

	public static void SetGemBooster(SetGemBoostRequest request,
        Action<SetGemBoostResult> actionCallback,
        Action<LoginError> errorCallback) { 
		if(! NetworkManager.THIS.IsLoggedIn) {
			return;
		}
		RalleZaWWW.LinkType type = RalleZaWWW.LinkType.SET_GEM_BOOST;
        RalleZaWWW.MakeApiCall(type, request, actionCallback, errorCallback); 
    }

	public static void GetLeaderboard(LeaderboardLevelRequest request, 
        Action<LeaderboardLevelResult> actionCallback,
        Action<LoginError> errorCallback) { 
		if(! NetworkManager.THIS.IsLoggedIn) {
			return;
		}
		// The per-stage leaderboard uses the STAGE_DETAIL endpoint.
		RalleZaWWW.LinkType type = RalleZaWWW.LinkType.STAGE_DETAIL;
        RalleZaWWW.MakeApiCall(type, request, actionCallback, errorCallback); 
    }

	public static void GetLevelRankLeaderboard(LeaderboardLevelRankRequest request, 
        Action<leaderboardLevelRankResult> actionCallback,
        Action<LoginError> errorCallback) { 
		if(! NetworkManager.THIS.IsLoggedIn) {
			return;
		}
		RalleZaWWW.LinkType type = RalleZaWWW.LinkType.LEADERBOARD_LEVELRANK_DATA;
        RalleZaWWW.MakeApiCall(type, request, actionCallback, errorCallback); 
    }

	public static void GetScoreRankLeaderboard(LeaderboardScoreRankRequest request, 
        Action<leaderboardScoreRankResult> actionCallback,
        Action<LoginError> errorCallback) { 
		if(! NetworkManager.THIS.IsLoggedIn) {
			return;
		}
		RalleZaWWW.LinkType type = RalleZaWWW.LinkType.LEADERBOARD_SCORERANK_DATA;
        RalleZaWWW.MakeApiCall(type, request, actionCallback, errorCallback); 
    }

	public static void SetPlayerData(SavePlayerDataRequest request, 
        Action<SavePlayerDataResult> actionCallback,
        Action<LoginError> errorCallback) { 
		if(! NetworkManager.THIS.IsLoggedIn) {
			return;
		}
		RalleZaWWW.LinkType type = RalleZaWWW.LinkType.SAVE_PLAYER_DATA;
        RalleZaWWW.MakeApiCall(type, request, actionCallback, errorCallback); 
    }

	public static void GetPlayerData(GetPlayerDataRequest request, 
        Action<GetPlayerDataResult> actionCallback,
        Action<LoginError> errorCallback) { 
		if(! NetworkManager.THIS.IsLoggedIn) {
			return;
		}
		RalleZaWWW.LinkType type = RalleZaWWW.LinkType.GET_PLAYER_DATA;
        // GET_PLAYER_DATA resolves to the URL stored under USER_STAR_AND_FRIEND_BY_STAGE.
        RalleZaWWW.MakeApiCall(type, request, actionCallback, errorCallback); 
    }	
}
