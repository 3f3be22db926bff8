/// <summary>
/// Base of the view components that act when their bubble is cut loose from the board.
/// </summary>
public class BubbleCuller : BubbleModelBehaviour
{
    protected override void AddListeners()
    {
        Model.OnDisconnected += this.CullBubble;
    }

    protected override void RemoveListeners()
    {
        Model.OnDisconnected -= this.CullBubble;
    }

    protected virtual void CullBubble(Bubble bubble)
    {
    }
}
