/*
 * Looks up store product details by product id.
 */
namespace Velvovik.Storekit.api.models
{
    public interface IProductDetailsProvider
    {
        StorekitProductDetails GetProductDetails(string productId);
    }
}
