/// <summary>
/// The order matters: AnimalBotController halves the value for the animator Speed (Walk 0.5, Run 1).
/// </summary>
public enum BotState
{
    Idle,
    Walk,
    Run,
    Attack,
    Death
}
