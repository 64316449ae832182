/*
 * Requests leaderboards from the server through RalleZaApi. It copies each returned entry into the
 * player-data type that the leaderboard UI uses. The level-rank and score-rank paths work the same
 * way: send an empty request, copy on success, then pass the new list to the caller's callback
 * once. On error, the message is only logged and the callback is not called, so callers see no
 * rows. THIS points at the most recently enabled instance.
 */
using System.Collections.Generic;
using UnityEngine;


public class ZenralorLeaderboardManager : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable, so a caller that runs before any instance is enabled finds it null.
    /// </summary>
    public static ZenralorLeaderboardManager THIS;

    private void OnEnable()
    {
        THIS = this;
    }

    public void GetLevelRankLeaderboard(System.Action<List<RalleZa.ClientModels.LevelRankLeaderboardPlayerData>> CallBack)
    {
        Debug.Log("Getting level rank leader board data from server.");
        var request = new RalleZa.ClientModels.LeaderboardLevelRankRequest();
        RalleZaApi.GetLevelRankLeaderboard(request, OnSuccess, OnError);

        // Local functions are passed to RalleZaApi as the success and error handlers, and they
        // capture CallBack.
        void OnSuccess(RalleZa.ClientModels.leaderboardLevelRankResult result)
        {
            Debug.Log(result.leaderboard.Count);
            List<RalleZa.ClientModels.LevelRankLeaderboardPlayerData> templist = new List<RalleZa.ClientModels.LevelRankLeaderboardPlayerData>();
            for(int i = 0; i < result.leaderboard.Count; i++)
            {
                // Only these six fields are copied into the new entry.
                RalleZa.ClientModels.LevelRankLeaderboardPlayerData tempPlayer = new RalleZa.ClientModels.LevelRankLeaderboardPlayerData() {
                    rank = result.leaderboard[i].rank,
                    bgid = result.leaderboard[i].bgid,
                    level = result.leaderboard[i].level,
                    is_me = result.leaderboard[i].is_me,
                    name = result.leaderboard[i].name,
                    profile_picture = result.leaderboard[i].profile_picture
                };
                templist.Add(tempPlayer);

            }

            // Called with an empty list when the server returns no entries.
            CallBack.Invoke(templist);
        }
        // Only logs, so the caller's callback never runs and a waiting UI keeps its old rows.
        void OnError(RalleZa.ClientModels.LoginError error)
        {
            Debug.Log(error.errorMsg);
        }
    }
  
    /// <summary>
    /// Works like GetLevelRankLeaderboard, and also copies score and total_stars.
    /// </summary>
    public void GetScoreRankLeaderboard(System.Action<List<RalleZa.ClientModels.ScoreRankLeaderboardPlayerData>> CallBack)
    {
        Debug.Log("Getting score rank leader board data from server.");
        var request = new RalleZa.ClientModels.LeaderboardScoreRankRequest();
        RalleZaApi.GetScoreRankLeaderboard(request, OnSuccess, OnError);

        void OnSuccess(RalleZa.ClientModels.leaderboardScoreRankResult result)
        {
            Debug.Log(result.leaderboard.Count);
            List<RalleZa.ClientModels.ScoreRankLeaderboardPlayerData> templist = new List<RalleZa.ClientModels.ScoreRankLeaderboardPlayerData>();
            for(int i = 0; i < result.leaderboard.Count; i++)
            {
                RalleZa.ClientModels.ScoreRankLeaderboardPlayerData tempPlayer = new RalleZa.ClientModels.ScoreRankLeaderboardPlayerData(){
                    rank = result.leaderboard[i].rank,
                    bgid = result.leaderboard[i].bgid,
                    level = result.leaderboard[i].level,
                    is_me = result.leaderboard[i].is_me,
                    name = result.leaderboard[i].name,
                    profile_picture = result.leaderboard[i].profile_picture,
                    score = result.leaderboard[i].score,
                    total_stars = result.leaderboard[i].total_stars
                    };
                templist.Add(tempPlayer);

            }

            // Called once with the full copied list, after every entry has been copied.
            CallBack.Invoke(templist);
        }
        void OnError(RalleZa.ClientModels.LoginError error)
        {
            Debug.Log(error.errorMsg);
        }
    }
}
