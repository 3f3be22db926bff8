/*
 * Declares one tracking call that receives the payment processor and a SKU string.
 */
namespace Store.Analytics
{
  public interface IStoreAnalytics
  {
    void Track(Payment.IPaymentProcessor processor, string sku);
  }
}
