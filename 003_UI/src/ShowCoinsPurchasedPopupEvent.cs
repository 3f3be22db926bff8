/// <summary>
/// Carries the coin quantity for the purchase popup, set in the constructor.
/// </summary>
public sealed class ShowCoinsPurchasedPopupEvent : GameEvent {

    public int quantity;

    public ShowCoinsPurchasedPopupEvent(int quantity) {
        this.quantity = quantity;
    }

}
