using System;
using System.Collections.Generic;

namespace Collectables
{
    /// <summary>
    /// The collectable sets data file (Resources/CollectableSets.json).
    /// </summary>
    [Serializable]
    public class CollectableSetList
    {
        public List<SetInfo> sets;
    }
}
