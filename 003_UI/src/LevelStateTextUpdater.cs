/// <summary>
/// Updates a UI.Text component to show some Level state.
/// </summary>
public class LevelStateTextUpdater : UITextUpdater
{
    protected override void Start()
    {
        base.Start();
        // base.Start has already drawn once with the earlier Target.
        Target = Level.levelState;
    }
}
