/// <summary>
/// Sets the updater's Target to Level.levelState right after the base Start runs.
/// </summary>
public class LevelStateTextMeshUpdater : TextMeshUpdater
{
  protected override void Start()
  {
    base.Start();
    Target = Level.levelState;
  }
}
