/*
 * Moves the player's boosters, level progress, scores and stars between the game and the
 * RalleZaApi server through asynchronous request calls. The getters that send a request turn the
 * server reply into a dictionary or number and pass it to the caller's callback. On failure they
 * only log the error message and do not invoke the callback. The setters build
 * SavePlayerDataRequest or SetGemBoostRequest objects. curScore is the shared state linking them:
 * SetPlayerScore stores it and SetStars sends it, so the score must be set before the stars for
 * the same level. Level stars and best scores are also read from and written to PlayerPrefs.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using RalleZa.ClientModels;

public class ZenralorDataManager : IDataManager
{
    /// <summary>
    /// Last level passed to SetPlayerLevel, kept locally alongside
    /// NetworkDataManager.LatestReachedLevel.
    /// </summary>
    public int curLevel;
    /// <summary>
    /// Last score given to SetPlayerScore. SetStars sends this value with its star count, so it
    /// belongs to whichever level SetPlayerScore saw last.
    /// </summary>
    public int curScore;
    /// <summary>
    /// Last star count given to SetStars, repeated in that method's log line.
    /// </summary>
    public int curStar;

    public ZenralorDataManager()
    {
    }

    #region Booster Data

    public void GetBoosterData(Action<Dictionary<string, int>> Callback)
    {
        GetGemBoosterRequest _request = new GetGemBoosterRequest();

        RalleZaApi.GetGemBooster(_request,

                                    (result) => {
                    
            // Server fields are numbered from 1 and local keys from 0, so booster_1 becomes
            // Boost_0 and booster_8 becomes Boost_7.
            Dictionary<string, int> _boosterData = new Dictionary<string, int>()
            {
                {"Boost_0", result.booster_1},
                {"Boost_1", result.booster_2},
                {"Boost_2", result.booster_3},
                {"Boost_3", result.booster_4},
                {"Boost_4", result.booster_5},
                {"Boost_5", result.booster_6},
                {"Boost_6", result.booster_7},
                {"Boost_7", result.booster_8},
            };
            
            // Reached only on success; the error branch below logs and leaves the caller without
            // data.
            Callback.Invoke(_boosterData);

        },

                                    (error) => {
            Debug.Log(error.errorMsg);
        }
        );

    }

    public void SetBoosterData(Dictionary<string, string> dic)
    {
        // All eight keys Boost_0 to Boost_7 must be present or the indexer throws
        // KeyNotFoundException. A value that is not an integer string makes Convert.ToInt32 throw
        // FormatException, while a null value converts to 0.
        SetGemBoostRequest _request = new SetGemBoostRequest
        {
            booster_1 = Convert.ToInt32(dic["Boost_0"]),
            booster_2 = Convert.ToInt32(dic["Boost_1"]),
            booster_3 = Convert.ToInt32(dic["Boost_2"]),
            booster_4 = Convert.ToInt32(dic["Boost_3"]),
            booster_5 = Convert.ToInt32(dic["Boost_4"]),
            booster_6 = Convert.ToInt32(dic["Boost_5"]),
            booster_7 = Convert.ToInt32(dic["Boost_6"]),
            booster_8 = Convert.ToInt32(dic["Boost_7"]),
        };

        RalleZaApi.SetGemBooster(_request,

                                    (result) => {
            // Only a result code of 1 is logged; any other code passes silently.
            if(result.result == 1)
            {
                Debug.Log("Successful Update Player Booster Data.");
            }

        },

                                    (error) => {
            Debug.Log(error.errorMsg);
        }
        );
    }

    #endregion

    #region Level Data
    public void SetPlayerLevel(int level)
    {
        // The local and shared level records change before the request is sent, so they are
        // updated even if the server call fails.
        curLevel = level;
        NetworkDataManager.LatestReachedLevel = level;
        
        // Saves the level as won with no stars or score set; the success reply is ignored.
        SavePlayerDataRequest _request = new SavePlayerDataRequest
        {
            stage_id = level.ToString(),
            status = "win"
        };
        RalleZaApi.SetPlayerData(_request, (result) => { }, (error) => { Debug.Log(error.errorMsg); });
    }

    public void GetPlayerLevel(Action<int> Callback)
    {
        GetPlayerDataRequest _request = new GetPlayerDataRequest();

        RalleZaApi.GetPlayerData(_request,

                                    (result) => {
                                                        
                List<PlayerData> levelResult = result.stage_detail;
                                                        
                // The one-based i walks stage_detail in order, and the first stage with no stars
                // is reported as the level to play. For example, star_by_user values 3, 2, 0, 1
                // report level 3.
                for(int i = 1; i <= levelResult.Count; i++)
                {
                    Debug.Log("Level Number : " + i);
                    if (levelResult[i-1].star_by_user == 0)
                    {
                        Callback.Invoke(i);
                        return;
                    }
                }
                                                        
                // No listed stage lacks stars, so the count itself is reported: three starred
                // stages report 3, and an empty list reports 0.
                Callback.Invoke(levelResult.Count);

        },

                                    (error) => {
            Debug.Log(error.errorMsg);
        }
        );
    }
    #endregion

    #region Score Data
    public void GetPlayerScore(Action<int> Callback)
    {

    }

    public void SetPlayerScore(int level, int _score)
    {


        // Only stage_id and score are set here; stars and status are not.
        SavePlayerDataRequest _request = new SavePlayerDataRequest
        {
            stage_id = level.ToString(),
            score = _score
        };
        // Stored before the request so that a following SetStars call sends this score.
        curScore = _score;
        RalleZaApi.SetPlayerData(_request,

                                    (result) => {

            if (result.result == 1)
            {
                Debug.Log("Successful update player score " + _score + " to level " + level);
            }

        },

                                    (error) => {
            Debug.Log(error.errorMsg);
        }
        );
    }
    #endregion

    #region Star Related
    public void GetStars(Action<Dictionary<string, int>> Callback)
    {
            GetPlayerDataRequest _request = new GetPlayerDataRequest();
            
            RalleZaApi.GetPlayerData(_request,
                
                                        (result) => {
                                                                                    
                    List<PlayerData> dataResult = result.stage_detail;
                
                    Dictionary<string, int> levelDic = new Dictionary<string, int>();
                                                
                    // Keys are StarsLevel_1, StarsLevel_2 and so on, one per listed stage in
                    // server order. The one-based index keeps them distinct, so Add never meets a
                    // duplicate.
                    for (int i = 1; i <= dataResult.Count; i++)
                    {
                        string key = "StarsLevel_";
                                            
                        levelDic.Add(key+i, dataResult[i-1].star_by_user);
                        Debug.Log(key + i + " : " + dataResult[i-1].star_by_user);
		      
                        // Keeps the higher of the local and server best score. PlayerPrefs.GetInt
                        // returns 0 for a missing key, so any positive server score is copied on
                        // the first sync.
                        if(dataResult[i-1].score_by_user > PlayerPrefs.GetInt("Score" + i))
                        {
                            PlayerPrefs.SetInt("Score" + i, dataResult[i-1].score_by_user);
		        
                            Debug.Log("Set score for level " + i + " is : " + dataResult[i-1].score_by_user);
                        }
                    }
                                                        
                    // Runs after every stage is processed, so the PlayerPrefs scores are already
                    // updated when the callback sees the stars.
                    Callback.Invoke(levelDic);
                    Debug.Log(dataResult.Count);
                                                                                      
                },
                
                                        (error) => {
                    Debug.Log(error.errorMsg);
                }
                                        );
    }

    public void SetStars(int Stars, int Level)
    {
        curStar = Stars;
        // Sends curScore, the value from the last SetPlayerScore call, so that call must come
        // first for this level.
        SavePlayerDataRequest _request = new SavePlayerDataRequest
        {
            stage_id = Level.ToString(),
            star_count = Stars,
            score = curScore,
            status = "win"
        };
        
        // Zero stars marks the level lost and any other count marks it won, replacing the status
        // from the initializer.
        if (Stars == 0)
        {
            _request.status = "lose";
        }
        else
        {
            _request.status = "win";
        }
        Debug.Log("Star count " + curStar + " has been save to server.");
        RalleZaApi.SetPlayerData(_request,
        
                                    (result) => {
        
            Debug.Log("Successful update player stars by : " + Stars + " and " + curScore + " Score to Level " + Level);
    
        },
        
                                    (error) => {
            Debug.Log(error.errorMsg);
        }
        );
    }

    /// <summary>
    /// Resends stars and best score for each level from 1 up to the last level LevelsMap reports as
    /// reached. Both values are read from PlayerPrefs, and each level gets its own request.
    /// </summary>
    public void SetTotalStars()
    {

        Dictionary<string, string> _currentStarsDictionary = new Dictionary<string, string>();
        int lastLevelReached = LevelsMap._instance.GetLastestReachedLevel();
        int levelStarValue;
        // This local hides the curScore field, so the loop never changes the stored score.
        int curScore;

        for (int i = 1; i <= lastLevelReached; i++)
        {
            // The key is zero-padded to three digits, so level 7 reads Level.007.StarsCount.
            levelStarValue = PlayerPrefs.GetInt(string.Format("Level.{0:000}.StarsCount", i));
            curScore = PlayerPrefs.GetInt("Score" + i);

            // Stops at the first level without stars, so later levels are not sent even if they
            // have stars. With stars 3, 2, 0, 3, only levels 1 and 2 are sent.
            if (levelStarValue == 0)
            {
                break;
            }
            else
            {
                // Copies made inside the loop body give each success lambda its own values.
                // Capturing i directly would share one variable across every callback, so each
                // would log the value i has after the loop.
                int level = i;
                int stars = levelStarValue;
                int score = curScore;

                SavePlayerDataRequest _request = new SavePlayerDataRequest
                {
                    stage_id = i.ToString(),
                    star_count = levelStarValue,
                    score = curScore,
                    status = "win"
                };
                
                RalleZaApi.SetPlayerData(_request,

                                            (result) => {

                    Debug.Log("Successful update player stars by : " + stars + " and " + score + " Score to Level " + level);

                },

                                            (error) => {
                    Debug.Log(error.errorMsg);
                }
                );
            }

        }
    }

    #endregion

    public void Logout()
    {
    }

    private void UpdatePlayerScoreForLeadboard(int score)
    {
        // List.Find returns null when no entry has the current UserID, which the check below
        // handles; only the first match is updated.
        LeadboardPlayerData _data = NetworkManager.leadboardList.Find(bk => bk.userID == NetworkManager.UserID);
        
        if(_data != null)
        {
            _data.score = score;
        }
    }
}
