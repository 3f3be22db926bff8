/*
 * Chainable asset operation contract: a settable prerequisite count, follow-on Next operations,
 * and Start/Update/Complete lifecycle.
 */
using System.Collections.Generic;

namespace Asset.Operation
{
    public interface AssetOperation : IAssetOperationContainer
    {
        int PrerequisiteCount { get; set; }

        IEnumerable<AssetOperation> Next { get; }

        void Start();

        bool Update();

        void Complete();
    }
}
