/// <summary>
/// How a bot reacts to the player; each spawn prefab's isAggressive field holds one.
/// </summary>
public enum BotAggressiveness
{
    Calm,
    Aggressive,
    Defends
}
