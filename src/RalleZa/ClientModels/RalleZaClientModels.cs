/*
 * Holds the JSON shapes exchanged with the game server. Every request derives from
 * RalleZaCommonRequest, so it also carries the device and account ids, version and platform, and
 * most results derive from RalleZaCommonResult. JsonUtility maps fields by name, so each field
 * name is the JSON key the server sees. Nested lists such as FriendData or PlayerData are filled
 * element by element from JSON arrays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalleZa.ClientModels
{
	[System.Serializable]
	public class LogInWithFacebookRequest : RalleZaCommonRequest 
	{
		public string fb_name;
		public string gender;
		public string ppurl;
		public string access_token;
		public int gem;

		/// <summary>
		/// Both login requests send 1 unless the caller changes it.
		/// </summary>
		public int login_type=1;
	}

	[System.Serializable]
	public class LoginWithGoogleRequest : RalleZaCommonRequest 
	{
		public string googleid;
		public string gender;
		public string ppurl;

		public int login_type=1;
	}

	[System.Serializable]
	public class LoginResult : RalleZaCommonResult 
	{
	}

	[System.Serializable]
	public class LoginError  
	{
        /// <summary>
        /// Keeps this text only when nothing replaces it; RalleZaWWW puts the WWW error text here
        /// before calling the error callback.
        /// </summary>
        public string errorMsg="Login Fail";
	}

	[System.Serializable]
	public class GetGemBoosterRequest : RalleZaCommonRequest 
	{
	}
	[System.Serializable]
	public class GetGemBoostResult : RalleZaCommonResult 
	{
		public int gem;
		public string noti_message;
		public int booster_1;
        public int booster_2;
        public int booster_3;
        public int booster_4;
        public int booster_5;
        public int booster_6;
        public int booster_7;
        public int booster_8;
	}

	[System.Serializable]
	public class SetGemBoostRequest : RalleZaCommonRequest 
	{
		/// <summary>
		/// Every count starts at -1, so any gem or booster count the caller leaves unset goes out
		/// as -1 rather than 0.
		/// </summary>
		public int gem = -1;
		public int booster_1 = -1;
        public int booster_2 = -1;
        public int booster_3 = -1;
        public int booster_4 = -1;
        public int booster_5 = -1;
        public int booster_6 = -1;
        public int booster_7 = -1;
        public int booster_8 = -1;
	}
	[System.Serializable]
	public class SetGemBoostResult : RalleZaCommonResult 
	{
	}

	[System.Serializable]
	public class GetPlayerDataRequest : RalleZaCommonRequest 
	{
	}

	[System.Serializable]
	public class GetPlayerDataResult : RalleZaCommonResult 
	{
		public int total_stage;
		/// <summary>
		/// Per-stage stars and score for the player, from the USER_STAR_AND_FRIEND_BY_STAGE
		/// endpoint.
		/// </summary>
		public List<PlayerData> stage_detail;
	}

	[System.Serializable]
	public class LeaderboardLevelRequest : RalleZaCommonRequest 
	{
		/// <summary>
		/// An int here, while SavePlayerDataRequest sends stage_id as a string.
		/// </summary>
		public int stage_id;
	}

	[System.Serializable]
	public class LeaderboardLevelResult : RalleZaCommonResult 
	{
		public int player_score;
		public int player_star;
		/// <summary>
		/// The player's own score and stars for the stage, with the friends' entries for the same
		/// stage.
		/// </summary>
		public List<FriendData> friends;
	}

	[System.Serializable]
	public class LeaderboardLevelRankRequest : RalleZaCommonRequest 
	{
	}

	[System.Serializable]
	public class leaderboardLevelRankResult : RalleZaCommonResult 
	{
		public List<LevelRankLeaderboardPlayerData> leaderboard;
	}

	[System.Serializable]
	public class LeaderboardScoreRankRequest : RalleZaCommonRequest 
	{
	}

	[System.Serializable]
	public class leaderboardScoreRankResult : RalleZaCommonResult 
	{
		public List<ScoreRankLeaderboardPlayerData> leaderboard;
	}

	[System.Serializable]
	public class SavePlayerDataRequest : RalleZaCommonRequest 
	{
		public string stage_id;
		/// <summary>
		/// Defaults are score -1, status "win" and star_count -1, so a request with only stage_id
		/// set still reports a win.
		/// </summary>
		public int score = -1;
		public string status = "win";
		public int star_count = -1;
	}

	[System.Serializable]
	public class SavePlayerDataResult : RalleZaCommonResult 
	{
	}

	[System.Serializable]
	public class GetFriendListRequest : RalleZaCommonRequest
	{
		/// <summary>
		/// Starts empty rather than null, so the key is always present in the serialized JSON.
		/// </summary>
		public string friend_string = string.Empty;
	}

	[System.Serializable]
	public class GetFriendResult : RalleZaCommonResult 
	{
		public List<FriendData> friend_list;
	}

	[System.Serializable]
	public class GetFriendError {
		public string errorMessage;
	}	

	[System.Serializable]
	public class FriendData
	{
		public string fb_name;
		public string fbid;
		public string bgid;
		public string profile_link;
		public int score;
		public int star_count;
		public int stage_id;
	}

	[System.Serializable]
	public class LevelRankLeaderboardPlayerData {

		public int rank;
		public string bgid;
		public int level;
		/// <summary>
		/// Read from the server as text, not as a bool.
		/// </summary>
		public string is_me;
		public string name;
		public string profile_picture;
	}

	[System.Serializable]
	public class ScoreRankLeaderboardPlayerData {
		public int rank;
		public int score;
		public string bgid;
		public int total_stars;
		public int level;
		public string is_me;
		public string name;
		public string profile_picture;

	}

	[System.Serializable]
	public class PlayerData
	{
		public int star_by_user;
		public int score_by_user;
		public int stage_id;
	}

	[System.Serializable]
	public class TopUpRequest : RalleZaCommonRequest 
	{
		public int operatorid;
		public string phone_number;
		public string topup_code;
	}

	[System.Serializable]
	public class TopUpResult : RalleZaCommonResult 
	{
	}	
}
