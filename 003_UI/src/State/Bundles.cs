using System.Collections.Generic;
using System.Linq;

namespace State
{
    /// <summary>
    /// The store short list the player last opened, so a new list can be pointed out.
    /// </summary>
    public sealed class Bundles : StateHandler
    {
        private const string SEEN = "seen";

        public override string Key
        {
            get { return "bundles"; }
        }

        /// <summary>
        /// True when this list is the one the player has already seen.
        /// </summary>
        public bool ValidateBundles(object[] bundles)
        {
            var seen = GetValue<List<object>>(SEEN, null);
            return seen != null && seen.Select(x => x.ToString()).SequenceEqual(bundles.Select(x => x.ToString()));
        }

        public void SaveBundles(object[] bundles)
        {
            SetValue<List<object>>(SEEN, new List<object>(bundles));
        }
    }
}
