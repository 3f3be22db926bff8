/// <summary>
/// Level result description: lose, win
/// </summary>
public enum LevelResult
{
    /// <summary>
    /// Quit is counted apart from Lose.
    /// </summary>
    Win,
    Lose,
    Quit
}
