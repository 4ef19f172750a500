/// <summary>
/// Whether play runs or is paused; PlayerData.gameState starts at InGame.
/// </summary>
public enum GameState
{
    InGame,
    Paused
}
