using System;
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// A list of levels as stored in a JSON level list asset, such as "EndOfContentLevels".
    /// </summary>
    [Serializable]
    public class ListLevelInfo
    {
        public List<LevelInfo> levels;
    }
}
