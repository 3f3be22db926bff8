/// <summary>
/// Unpooled event carrying the Registry.TransformUsage value given to the constructor.
/// </summary>
public class MovedToCanvasEvent : GameEvent 
{
    public Registry.TransformUsage usage;

    public MovedToCanvasEvent(Registry.TransformUsage usage){
        this.usage = usage;
    }

}
