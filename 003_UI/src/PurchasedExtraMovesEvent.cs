public sealed class PurchasedExtraMovesEvent : GameEvent {

    public readonly int quantity;

    //The quantity of moves to purchase
    public PurchasedExtraMovesEvent(int quantity = 0) {

        this.quantity = quantity;
    }

}
