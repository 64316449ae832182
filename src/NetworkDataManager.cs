/// <summary>
/// Progress values shared between the network managers and the map.
/// </summary>
public class NetworkDataManager
{
    public static int LatestReachedLevel;
    public static int LevelScoreCurrentRecord;
}
