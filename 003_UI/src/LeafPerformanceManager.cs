/// <summary>
/// Leaves the layer unchanged, turning the base layer update into a no-op.
/// </summary>
public class LeafPerformanceManager : BubblePerformanceManager
{
    public override void UpdateLayer()
    {
        return;
    }
}
