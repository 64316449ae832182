/*
 * Turns the player's Facebook friends into game ids, map stages and per-level leaderboards through
 * RalleZaApi. GetFriends and PlaceFriendsPositionsOnMap build the same comma-joined id string from
 * FacebookManager.friendIdList and send the same friend-list request; they differ only in which
 * reply fields they map. GetLeadboardOnLevel fetches one stage's ranking, stores the player's own
 * score in NetworkDataManager and passes the friends' rows to the callback. Errors are only
 * logged, and the callback is not invoked.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using RalleZa.ClientModels;

public class ZenralorFriendManager : IFriendsManager 
{
	public ZenralorFriendManager()
	{

	}

	public void GetFriends(Action<Dictionary<string, string>> Callback)
	{
		Debug.Log ("Calling friends request from Zenralor Server.");

		string fbidString= String.Empty;

		// Appends a comma after every id and trims the last one below, so ids a and b give a,b,
		// and an empty list leaves an empty string.
		foreach (string id in FacebookManager.friendIdList) 
		{
			fbidString += id + ",";
		}

		if (fbidString != String.Empty)
		{
			fbidString = fbidString.Remove (fbidString.Length - 1);
		}

		Debug.Log (fbidString);

		GetFriendListRequest _request = new GetFriendListRequest
		{
			friend_string = fbidString,
		};

		RalleZaApi.GetFriends (_request,

			(result) => {

				Debug.Log(result.friend_list.Count);
				Dictionary<string, string> _bgFriendList = new Dictionary<string, string> ();

				foreach (var fListResult in result.friend_list)
				{
					// Maps Facebook id to game id; Dictionary.Add throws on a repeated fbid, which
					// stops the callback from running.
					_bgFriendList.Add (fListResult.fbid, fListResult.bgid);
				}

                Callback.Invoke(_bgFriendList);
			},

			(error) => {
				Debug.Log (error.errorMsg);
			}
		);
	}

	public void GetLeadboardOnLevel(int LevelNumber, Action<List<LeadboardPlayerData>> Callback)
	{
		Debug.Log ("Getting friends data from server.");

		Debug.Log ("Leaderboard request for level : " + LevelNumber);

		LeaderboardLevelRequest _request = new LeaderboardLevelRequest
		{
			stage_id = LevelNumber
		};



		RalleZaApi.GetLeaderboard (_request,

			(result) => {

				// The shared leaderboard list is emptied only while the level select panel is
				// showing; in any other state its entries are kept.
				if(LevelManager.THIS.gameStatus == GameStatus.LevelSelectPanel)
                {
                    NetworkManager.leadboardList.Clear();
                }



                NetworkDataManager.LevelScoreCurrentRecord = result.player_score;
                

                List<LeadboardPlayerData> _leadboardList = new List<LeadboardPlayerData>();

                Debug.Log(result.friends.Count);

                for (int i = 0; i < result.friends.Count; i++)
                {
                    // position is the zero-based index in the server's order, so the first friend
                    // returned gets 0.
                    LeadboardPlayerData leadboardData = new LeadboardPlayerData
                    {
                        userID = result.friends[i].bgid,
                        score = result.friends[i].score,
                        position = i,
                        Name = result.friends[i].fb_name
                    };
                    _leadboardList.Add(leadboardData);
                }

                Callback.Invoke(_leadboardList);

            },

			(error) => {
				Debug.Log (error.errorMsg);
			}
		);
	}

	public void Logout()
	{

	}

	public void PlaceFriendsPositionsOnMap(Action<Dictionary<string, int>> Callback)
	{

		Debug.Log ("Placing friends on the map. ");

		string fbidString= String.Empty;
		
		foreach (string id in FacebookManager.friendIdList) 
		{
			fbidString += id + ",";
		}
		
		if (fbidString != String.Empty)
		{
			fbidString = fbidString.Remove (fbidString.Length - 1);
		}
		
		Debug.Log (fbidString);


		GetFriendListRequest _request = new GetFriendListRequest
		{
			friend_string = fbidString,
		};
		
		RalleZaApi.GetFriends (_request,
		                          
			(result) => {

				Dictionary<string, int> dicFriends = new Dictionary<string, int>();

				foreach(var friendResult in result.friend_list)
				{
					// Keyed by game id with each friend's stage number as the value; a repeated
					// bgid makes Add throw.
					dicFriends.Add(friendResult.bgid, friendResult.stage_id);
				}

                Callback.Invoke(dicFriends);
			},
			
			(error) => {
				Debug.Log (error.errorMsg);
			}
		);
	}
}
