/// <summary>
/// One player's entry in a level's leaderboard.
/// </summary>
public class LeadboardPlayerData
{
    public string userID;
    public int score;
    public int position;
    public string Name;
}
