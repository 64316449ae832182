/*
 * Reads and writes the player's boosters, level, scores and stars. Reads answer through callbacks,
 * and SetStars takes the star count before the level.
 */
using System;
using System.Collections.Generic;

public interface IDataManager
{
    void GetBoosterData(Action<Dictionary<string, int>> Callback);
    void SetBoosterData(Dictionary<string, string> dic);
    void SetPlayerLevel(int level);
    void GetPlayerLevel(Action<int> Callback);
    void GetPlayerScore(Action<int> Callback);
    void SetPlayerScore(int level, int _score);
    void GetStars(Action<Dictionary<string, int>> Callback);
    void SetStars(int Stars, int Level);
    void SetTotalStars();
    void Logout();
}
