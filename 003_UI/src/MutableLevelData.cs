/// <summary>
/// Level data that the level editor writes into.
/// </summary>
public class MutableLevelData : Model.LevelData
{
    public new Model.PuzzleData[] Puzzles
    {
        get { return this.puzzles; }
        set { this.puzzles = value; }
    }

    public new BoosterData[] Boosters
    {
        get { return this.boosters; }
        set { this.boosters = value; }
    }
}
