/// <summary>
/// The map screen's state as LevelManager.gameStatus holds it.
/// </summary>
public enum GameStatus
{
    Map,
    LevelSelectPanel
}
