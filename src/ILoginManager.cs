/// <summary>
/// Login with a Facebook token, renaming, and a test of whether a bgid is the player's own.
/// </summary>
public interface ILoginManager
{
    void LoginWithFB(string accessToken, string titleId);
    void UpdateName(string userName);
    bool IsYou(string bgid);
}
