/*
 * Map singleton set in Awake; the latest reached level comes from NetworkDataManager.
 */
using UnityEngine;

public class LevelsMap : MonoBehaviour
{
    public static LevelsMap _instance;

    void Awake()
    {
        _instance = this;
    }

    public int GetLastestReachedLevel()
    {
        return NetworkDataManager.LatestReachedLevel;
    }
}
