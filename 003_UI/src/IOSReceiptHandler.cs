using UnityEngine;

public class iOSReceiptHandler : MonoBehaviour {
    /// <summary>
    /// Accepts the the receipt sent from the native layer.
    /// </summary>
    /// <param name="data">Data.</param>
    public void PurchaseLegacyReceipt(string data) {}
}
