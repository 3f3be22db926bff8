/*
 * Purchase returns nothing, so its outcome is observed through the three events and through the
 * LastTransactionID and LastErrorMessage properties.
 */
namespace Store.Payment
{
  public interface IPaymentProcessor
  {
    string LastTransactionID { get; }

    string LastErrorMessage { get; }

    event System.Action OnSuccess;
    event System.Action<Velvovik.Storekit.api.models.StorekitProduct> OnRestorePending;
    event System.Action<Velvovik.Storekit.api.StorekitFailureReason> OnFailure;

    void Purchase(string sku);

    bool CheckSKU(string sku);

    string LocalizedPriceStringForSKU(string sku);
  }
}
