/// <summary>
/// The play modes; GameLogic dispatches each game event to the manager of the active one.
/// </summary>
public enum GameMode
{
    ENDLESS,
    CLASSIC,
    SPEED,
    RACE,
    WORD,
    TWOTRACK,
}
