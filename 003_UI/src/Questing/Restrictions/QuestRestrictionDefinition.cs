using System;
using System.Collections.Generic;

namespace Questing.Restrictions
{
    /// <summary>
    /// One named restriction a quest or live event can carry ("blue", "level", ...): the kind of
    /// rule, its data and the text that names it.
    /// </summary>
    [Serializable]
    public class QuestRestrictionDefinition
    {
        public string key;
        public QuestRestrictionType type;
        public string translationKey;
        public List<int> data;

        public string Key { get { return this.key; } }

        public QuestRestrictionType Type { get { return this.type; } }

        public string TranslationKey { get { return this.translationKey; } }

        public List<int> Data { get { return this.data; } }
    }
}
