/*
 * Runs each API call as a coroutine on one persistent host object that is created when first
 * needed. Post serializes the request, looks up the endpoint URL for the LinkType in PlayerPrefs,
 * and fetches the endpoint list from the central service when that lookup is empty. It then posts
 * the request with Basic auth and JSON headers. A failed request goes to the error callback as a
 * LoginError carrying the WWW error text, and a successful reply is parsed as TResult and passed
 * to the result callback. It shares PlayerPrefs keys and Central.instance fields with Central.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using RalleZa.ClientModels;

public class RalleZaWWW : MonoBehaviour
{
	/// <summary>
	/// Assigned only in Init; Awake does not set it.
	/// </summary>
	public static RalleZaWWW instance = null;

	public enum LinkType
	{
		FACEBOOK_LOGIN,
		GOOGLE_LOGIN,
		FRIEND_DATA,
		GET_GEM_BOOST,
		SET_GEM_BOOST,
		GET_PLAYER_DATA,
		SAVE_PLAYER_DATA,
		STAGE_DETAIL,
		LEADERBOARD_LEVELRANK_DATA,
		LEADERBOARD_SCORERANK_DATA,
	}

	[System.Serializable]
	public class CallRequestContainer
	{
		/// <summary>
		/// Holds one call's request and its parsed reply, typed as the base classes.
		/// </summary>
		public RalleZaCommonRequest commonReq;
		public RalleZaCommonResult commonResult;
	}

	void Awake()
	{
		// Called on the component, which keeps its whole GameObject alive across scene loads.
		DontDestroyOnLoad(this);
	}

	public static void Init()
	{
		if (instance == null)
		{
			// Creates the host object on the first call; later calls reuse it.
			instance = new GameObject ("BGWWW").AddComponent<RalleZaWWW> ();
		}
	}

	//Make Zenralor API Call to SERVER
	protected internal static void MakeApiCall<TResult>(
		RalleZaWWW.LinkType linkType, 
        RalleZaCommonRequest request, 
        Action<TResult> result, 
        Action<LoginError> error) 
        where TResult : RalleZaCommonResult
	{
		// Init runs first so the coroutine has a host even when no RalleZaWWW was placed in the
		// scene.
		Init ();
		instance.StartCoroutine (Post(linkType, request, result, error));
	}

	//For Basic Authentication
	 private static string Authenticate(string username, string password)
	 {
		string encoded = username + ":" + password;
		encoded = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(encoded));
		encoded = ("Basic " + encoded);
		return encoded;
	 }

	//Build Link and Request and Response
    public static IEnumerator Post<TResult>(
		RalleZaWWW.LinkType linkType, 
        RalleZaCommonRequest request, 
        Action<TResult> result, 
        Action<LoginError> error) 
        where TResult : RalleZaCommonResult
    {
		CallRequestContainer container = new CallRequestContainer ();
		container.commonReq = request;
		// The body is serialized before any central fetch, so it reflects the request exactly as
		// it was passed in.
		string jsonString = JsonUtility.ToJson(request);
		Debug.Log(jsonString);
		string link = GetFullLink (linkType);
		
		// An empty link means no URL has been stored yet for this endpoint.
		if(link == string.Empty)
		{
			//CALL CENTRAL
			if(Central.instance == null) {
				// AddComponent runs Central.Awake, which sets Central.instance before it is read
				// below.
				GameObject centralObject = new GameObject("Central");
				centralObject.AddComponent<Central>();
			}

			UpdateRequest centralRequest = new UpdateRequest ();
			centralRequest.udid = SystemInfo.deviceUniqueIdentifier;
			centralRequest.version = Central.instance.curVersion;
			string centralJson = JsonUtility.ToJson (centralRequest);

			string centralBasic = Authenticate ("YOUR_API_USER", "YOUR_API_PASSWORD");
			Dictionary<string,string> centralHeader = new Dictionary<string,string>();
			centralHeader.Add ("Authorization", centralBasic);	
			centralHeader.Add ("Content-Type", "application/json");

			byte[] centralBody = Encoding.UTF8.GetBytes (centralJson);

			// Same central address and body as Central.CheckUpdate.
			WWW cwww = new WWW ("https://game-central.example/central", centralBody, centralHeader);
			yield return cwww;

			// A failed fetch goes to the error callback, like a failed request below.
			if (cwww.error != null)
			{
				LoginError centralError = new LoginError();
				centralError.errorMsg = cwww.error;
				cwww.Dispose();
				error(centralError);
				yield break;
			}
			// Unlike CheckUpdate, the update flag, message and link are ignored here; only the
			// endpoint URLs are copied.
			UpdateResult updateResult = JsonUtility.FromJson<UpdateResult>(cwww.text);
			cwww.Dispose();
			Central.instance.central = updateResult.central;
			PlayerPrefs.SetString ("CENTRAL", updateResult.central);
			Central.instance.leaderboard = updateResult.leaderboard;
			PlayerPrefs.SetString ("LEADERBOARD", updateResult.leaderboard);
			Central.instance.leaderboard_by_level = updateResult.leaderboard_by_level;
			PlayerPrefs.SetString ("LEADERBOARD_BY_LEVEL", updateResult.leaderboard_by_level);
			Central.instance.user_login = updateResult.user_login;
			PlayerPrefs.SetString ("USER_LOGIN", updateResult.user_login);
			Central.instance.submit_topup_code = updateResult.submit_topup_code;
			PlayerPrefs.SetString ("SUBMIT_TOPUP_CODE", updateResult.submit_topup_code);
			Central.instance.get_booster_and_gem = updateResult.get_booster_and_gem;
			PlayerPrefs.SetString ("GET_BOOSTER_AND_GEM", updateResult.get_booster_and_gem);
			Central.instance.save_booster_and_gem = updateResult.save_booster_and_gem;
			PlayerPrefs.SetString ("SAVE_BOOSTER_AND_GEM", updateResult.save_booster_and_gem);
			Central.instance.check_user_exist = updateResult.check_user_exist;
			PlayerPrefs.SetString ("CHECK_USER_EXIST", updateResult.check_user_exist);
			Central.instance.get_current_stage = updateResult.get_current_stage;
			PlayerPrefs.SetString ("GET_CURRENT_STAGE", updateResult.get_current_stage);
			Central.instance.generate_id = updateResult.generate_id;
			PlayerPrefs.SetString ("GENERATE_ID", updateResult.generate_id);
			Central.instance.save_player_progress = updateResult.save_player_progress;
			PlayerPrefs.SetString ("SAVE_PLAYER_PROGRESS", updateResult.save_player_progress);
			Central.instance.stage_detail = updateResult.stage_detail;
			PlayerPrefs.SetString ("STAGE_DETAIL", updateResult.stage_detail);
			Central.instance.user_star_and_friend_by_stage = updateResult.user_star_and_friend_by_stage;
			PlayerPrefs.SetString ("USER_STAR_AND_FRIEND_BY_STAGE", updateResult.user_star_and_friend_by_stage);
			Central.instance.friend_list = updateResult.friend_list;
			PlayerPrefs.SetString ("FRIEND_LIST", updateResult.friend_list);
			Central.instance.user_star_and_friend_by_stage_testing = updateResult.user_star_and_friend_by_stage_testing;
			PlayerPrefs.SetString ("USER_STAR_AND_FRIEND_BY_STAGE_TESTING", updateResult.user_star_and_friend_by_stage_testing);
			Central.instance.get_current_stage_by_player_id = updateResult.get_current_stage_by_player_id;
			PlayerPrefs.SetString ("GET_CURRENT_STAGE_BY_PLAYER_ID", updateResult.get_current_stage_by_player_id);
			Central.instance.privacy_policy = updateResult.privacy_policy;
			PlayerPrefs.SetString ("PRIVACY_POLICY", updateResult.privacy_policy);
			Central.instance.test_header = updateResult.test_header;
			PlayerPrefs.SetString ("TEST_HEADER", updateResult.test_header);
			Central.instance.test_id = updateResult.test_id;
			PlayerPrefs.SetString ("TEST_ID", updateResult.test_id);
			Central.instance.stage_data_insert = updateResult.stage_data_insert;
			PlayerPrefs.SetString ("STAGE_DATA_INSERT", updateResult.stage_data_insert);
			Central.instance.issue_list = updateResult.issue_list;
			PlayerPrefs.SetString ("ISSUE_LIST", updateResult.issue_list);
			Central.instance.delete_acc = updateResult.delete_acc;
			PlayerPrefs.SetString ("DELETE_ACC", updateResult.delete_acc);
			Central.instance.notice_lists = updateResult.notice_lists;
			PlayerPrefs.SetString ("NOTIC_LIST", updateResult.notice_lists);

			// The lookup is repeated after storing the fetched URLs. It is still empty if the
			// reply has no URL for this type, which is always the case for GOOGLE_LOGIN.
			link = GetFullLink (linkType);
		}

		string basic = Authenticate ("YOUR_API_USER", "YOUR_API_PASSWORD");
        Dictionary<string,string> header = new Dictionary<string,string>();
		header.Add ("Authorization", basic);	
		header.Add ("Content-Type", "application/json"); 
        byte[] body = Encoding.UTF8.GetBytes(jsonString);

		// With no link the coroutine ends after a log line and calls neither callback.
		if(link == string.Empty)
		{
			Debug.Log("Link is null");
			yield break;
		}

        WWW www = new WWW(link, body, header);
        yield return www;

        // Any WWW error goes only to the error callback, and the result callback is skipped.
        if (www.error != null)
        {
            LoginError e = new LoginError();
            e.errorMsg = www.error;
            www.Dispose();
            error(e);
            yield break;
        }
        Debug.Log(link);
        Debug.Log(www.text);

        // The reply is parsed as the caller's TResult, so fields of the subclass are filled. The
        // cast below succeeds because the stored object was created as TResult.
        container.commonResult = JsonUtility.FromJson<TResult>(www.text);
        www.Dispose();
        // Called without checking the result field, so callers must check it themselves.
        result((TResult)container.commonResult);
    }

	//Building URL to send to SERVER
	private static string GetFullLink(LinkType linkType) 
	{
		string link = string.Empty;
		switch (linkType) 
		{	
		case LinkType.FACEBOOK_LOGIN:
			link = PlayerPrefs.GetString ("USER_LOGIN", string.Empty);
			break;
		case LinkType.GOOGLE_LOGIN:
			break;
		case LinkType.FRIEND_DATA:
			link = PlayerPrefs.GetString ("FRIEND_LIST", string.Empty);
			break;
		case LinkType.GET_GEM_BOOST:
			link = PlayerPrefs.GetString ("GET_BOOSTER_AND_GEM", string.Empty);
			break;
		case LinkType.SET_GEM_BOOST:
			link = PlayerPrefs.GetString ("SAVE_BOOSTER_AND_GEM", string.Empty);
			break;
		case LinkType.GET_PLAYER_DATA:
			link = PlayerPrefs.GetString ("USER_STAR_AND_FRIEND_BY_STAGE", string.Empty);
			break;
		case LinkType.SAVE_PLAYER_DATA:
			link = PlayerPrefs.GetString ("SAVE_PLAYER_PROGRESS", string.Empty);
			break;
		case LinkType.STAGE_DETAIL:
			link = PlayerPrefs.GetString ("STAGE_DETAIL", string.Empty);
			break;
		case LinkType.LEADERBOARD_LEVELRANK_DATA:
			link = PlayerPrefs.GetString ("LEADERBOARD_BY_LEVEL", string.Empty);
			break;
		case LinkType.LEADERBOARD_SCORERANK_DATA:
			link = PlayerPrefs.GetString ("LEADERBOARD", string.Empty);
			break;
		default:
			break;
		}
		return link;
	}
}
