/// <summary>
/// Reports a coin amount together with whether it came from a gift or a purchase, using the nested
/// Source enum.
/// </summary>
public sealed class ReceiveCoinsEvent : GameEvent {

    public int quantity;
    public Source source;

    public ReceiveCoinsEvent(int quantity, Source source) {
        this.quantity = quantity;
        this.source = source;
    }

    public enum Source {
        Gift,
        Purchase
    }

}
