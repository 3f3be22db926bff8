/*
 * Anything that accepts AssetOperation instances through Add, including AssetOperation itself.
 */
namespace Asset.Operation
{
    public interface IAssetOperationContainer
    {
        void Add(AssetOperation operation);
    }
}
