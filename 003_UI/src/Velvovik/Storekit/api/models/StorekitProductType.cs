/*
 * Store product kinds, with Unknown for products matching none.
 */
namespace Velvovik.Storekit.api.models
{
    public enum StorekitProductType
    {
        Consumable,
        NonConsumable,
        Subscription,
        Unknown
    }
}
