/// <summary>
/// Shows the level state through the inherited text updater, assigning Level.levelState after the
/// base setup.
/// </summary>
public class LevelStateTextMeshUpdater : TextMeshUpdater {

    // Behaviour

    protected override void Start() {
        base.Start();

        // Take whatever level state change already exists as well
        Target = Level.levelState;
    }
}
