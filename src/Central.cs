/*
 * Checks the server for an app update and loads the list of API endpoint URLs the client uses.
 * Awake keeps a single persistent instance. Start saves GAME_VERSION and then runs CheckUpdate,
 * and CallApi runs it again on demand. CheckUpdate posts the version and device id as JSON. On
 * success it shows an update popup when asked to, then copies each returned URL into a field and
 * into a PlayerPrefs key that RalleZaWWW.GetFullLink later reads. OnUpdate and OnClickCancel serve
 * the popup's buttons, and UpdateRequest and UpdateResult are the JSON body and reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Central : MonoBehaviour {

    /// <summary>
    /// The first Central to run Awake takes this slot. RalleZaWWW.Post reads it, and creates a
    /// Central when it is still null.
    /// </summary>
    public static Central instance;
	public GameObject menuController;
	public GameObject popupUI;
	public GameObject butOk;
	public GameObject butCancel;
	public GameObject butForceUpdate;
	/// <summary>
	/// Sent as the version in every update check and copied to the GAME_VERSION PlayerPrefs key in
	/// Start.
	/// </summary>
	public string curVersion;
	public Text popUpMessage;
	/// <summary>
	/// Endpoint URLs filled from the server reply, both by CheckUpdate and by RalleZaWWW.Post when
	/// it has to fetch them itself.
	/// </summary>
	public string central;
	public string leaderboard;
	public string leaderboard_by_level;
	public string user_login;
	public string submit_topup_code;
	public string get_booster_and_gem;
	public string save_booster_and_gem;
	public string check_user_exist;
	public string get_current_stage;
	public string generate_id;
	public string save_player_progress;
	public string stage_detail;
	public string user_star_and_friend_by_stage;
	public string friend_list;
	public string user_star_and_friend_by_stage_testing;
	public string get_current_stage_by_player_id;
	public string privacy_policy;
	public string test_header;
	public string test_id;
	public string stage_data_insert;
	public string issue_list;
	public string delete_acc;
	public string notice_lists;
	
	/// <summary>
	/// Set from the reply's link only when a popup is shown, so it stays null until then; OnUpdate
	/// opens it.
	/// </summary>
	private string updateurl;

	/// <summary>
	/// DontDestroyOnLoad runs before the duplicate check, so a second Central (for example from
	/// reloading a scene) is marked persistent and then destroyed right away, leaving the first in
	/// place.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
		if(instance == null) {
			instance = this;
		}
		else if (instance != this) {
			Destroy(gameObject);
		}
	}

	void Start() {
		// Stores the version before any request is built, because RalleZaCommonRequest reads
		// GAME_VERSION in its field initializer.
		PlayerPrefs.SetString ("GAME_VERSION", curVersion);
		StartCoroutine (CheckUpdate ());
	}

	void Update() {
		
	}

	//For Basic Authentication
	 private string Authenticate(string username, string password)
	 {
		// Base64 of the ASCII bytes of "user:password", with "Basic " in front; for example "a:b"
		// gives "Basic YTpi".
		string encoded = username + ":" + password;
		encoded = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(encoded));
		encoded = ("Basic " + encoded);
		return encoded;
	 }

	/// <summary>
	/// Posts {"version","udid"} to the fixed central address and waits for the reply before
	/// changing any UI or stored URL.
	/// </summary>
	IEnumerator CheckUpdate() {

		string link = "https://game-central.example/central";
		UpdateRequest request = new UpdateRequest ();
		request.version = curVersion;
		request.udid = SystemInfo.deviceUniqueIdentifier;
		string jsonString = JsonUtility.ToJson (request);

		string basic = Authenticate ("YOUR_API_USER", "YOUR_API_PASSWORD");
		Dictionary<string,string> header = new Dictionary<string,string>();
		header.Add ("Authorization", basic);	
		header.Add ("Content-Type", "application/json");

		byte[] body = Encoding.UTF8.GetBytes (jsonString);

		// Passing a body makes WWW send a POST with the two headers above.
		WWW www = new WWW (link, body, header);

		yield return www;
		Debug.Log (www.text);
		// The main-scene button animation runs after the wait, whether the request failed or not.
		Scene activeScene = SceneManager.GetActiveScene ();
		if (activeScene.name == "main") {
			menuController.GetComponent<GUIEvents>().AnimateButton ();
		}
		// On a network or HTTP error nothing below runs, so the fields and PlayerPrefs keep their
		// earlier values.
		if (www.error == null) {
			UpdateResult result = JsonUtility.FromJson<UpdateResult> (www.text);
			// A result of 1 shows the popup. A forced update hides OK and Cancel so that only the
			// force-update button can be pressed; otherwise OK and Cancel are shown and the force
			// button is hidden.
			if (result.result == 1) {
				if (result.force_update) {
					popupUI.SetActive (true);
					updateurl = result.link;
					popUpMessage.text = result.message;
					butOk.SetActive (false);
					butCancel.SetActive (false);
					butForceUpdate.SetActive (true);
					Debug.Log ("New Update Found.");
				} else {
					popupUI.SetActive (true);
					updateurl = result.link;
					popUpMessage.text = result.message;
					butOk.SetActive (true);
					butCancel.SetActive (true);
					butForceUpdate.SetActive (false);
				}
			} else {
				Debug.Log ("No new update.");
			}
			// The URLs are copied whenever the request succeeded, whatever the result value. Each
			// PlayerPrefs key matches a key read by RalleZaWWW.GetFullLink.
			central = result.central;
			PlayerPrefs.SetString ("CENTRAL", central);
			leaderboard = result.leaderboard;
			PlayerPrefs.SetString ("LEADERBOARD", leaderboard);
			leaderboard_by_level = result.leaderboard_by_level;
			PlayerPrefs.SetString ("LEADERBOARD_BY_LEVEL", leaderboard_by_level);
			user_login = result.user_login;
			PlayerPrefs.SetString ("USER_LOGIN", user_login);
			submit_topup_code = result.submit_topup_code;
			PlayerPrefs.SetString ("SUBMIT_TOPUP_CODE", submit_topup_code);
			get_booster_and_gem = result.get_booster_and_gem;
			PlayerPrefs.SetString ("GET_BOOSTER_AND_GEM", get_booster_and_gem);
			save_booster_and_gem = result.save_booster_and_gem;
			PlayerPrefs.SetString ("SAVE_BOOSTER_AND_GEM", save_booster_and_gem);
			check_user_exist = result.check_user_exist;
			PlayerPrefs.SetString ("CHECK_USER_EXIST", check_user_exist);
			get_current_stage = result.get_current_stage;
			PlayerPrefs.SetString ("GET_CURRENT_STAGE", get_current_stage);
			generate_id = result.generate_id;
			PlayerPrefs.SetString ("GENERATE_ID", generate_id);
			save_player_progress = result.save_player_progress;
			PlayerPrefs.SetString ("SAVE_PLAYER_PROGRESS", save_player_progress);
			stage_detail = result.stage_detail;
			PlayerPrefs.SetString ("STAGE_DETAIL", stage_detail);
			user_star_and_friend_by_stage = result.user_star_and_friend_by_stage;
			PlayerPrefs.SetString ("USER_STAR_AND_FRIEND_BY_STAGE", user_star_and_friend_by_stage);
			friend_list = result.friend_list;
			PlayerPrefs.SetString ("FRIEND_LIST", friend_list);
			user_star_and_friend_by_stage_testing = result.user_star_and_friend_by_stage_testing;
			PlayerPrefs.SetString ("USER_STAR_AND_FRIEND_BY_STAGE_TESTING", user_star_and_friend_by_stage_testing);
			get_current_stage_by_player_id = result.get_current_stage_by_player_id;
			PlayerPrefs.SetString ("GET_CURRENT_STAGE_BY_PLAYER_ID", get_current_stage_by_player_id);
			privacy_policy = result.privacy_policy;
			PlayerPrefs.SetString ("PRIVACY_POLICY", privacy_policy);
			test_header = result.test_header;
			PlayerPrefs.SetString ("TEST_HEADER", test_header);
			test_id = result.test_id;
			PlayerPrefs.SetString ("TEST_ID", test_id);
			stage_data_insert = result.stage_data_insert;
			PlayerPrefs.SetString ("STAGE_DATA_INSERT", stage_data_insert);
			issue_list = result.issue_list;
			PlayerPrefs.SetString ("ISSUE_LIST", issue_list);
			delete_acc = result.delete_acc;
			PlayerPrefs.SetString ("DELETE_ACC", delete_acc);
			notice_lists = result.notice_lists;
			// This one is stored under the key NOTIC_LIST, as spelled, and RalleZaWWW.Post uses
			// the same key.
			PlayerPrefs.SetString ("NOTIC_LIST", notice_lists);
		}
		// Reached on both the error path and the success path, so the WWW is released either way.
		www.Dispose ();
	}

	public void OnUpdate() {
		Application.OpenURL (updateurl);
	}

	public void OnClickCancel() {
		popupUI.SetActive (false);
	}

	/// <summary>
	/// Each call starts a new coroutine, so repeated calls can overlap and the reply that finishes
	/// last wins.
	/// </summary>
	public void CallApi() {
		StartCoroutine (CheckUpdate ());
	}
}

/// <summary>
/// The JSON body of an update check, serialized as {"version":...,"udid":...}.
/// </summary>
public class UpdateRequest {
	public string version;
	public string udid;
}

[System.Serializable]
public class UpdateResult {
	public int result;
	public string message;
	public string link;
	public bool force_update;
	public string central;
	public string leaderboard;
	public string leaderboard_by_level;
	public string user_login;
	public string submit_topup_code;
	public string get_booster_and_gem;
	public string save_booster_and_gem;
	public string check_user_exist;
	public string get_current_stage;
	public string generate_id;
	public string save_player_progress;
	public string stage_detail;
	public string user_star_and_friend_by_stage;
	public string friend_list;
	public string user_star_and_friend_by_stage_testing;
	public string get_current_stage_by_player_id;
	public string privacy_policy;
	public string test_header;
	public string test_id;
	public string stage_data_insert;
	public string issue_list;
	public string delete_acc;
	public string notice_lists;
}
