using System.Linq;
using UnityEngine;

namespace Model.Boosters
{
    /// <summary>
    /// The data asset holding every booster definition; a booster is found by its type or by its
    /// name (the name a reward or the user's booster counts use). Null when none matches.
    /// </summary>
    [CreateAssetMenu(menuName = "SPOP/BoosterFactory")]
    public sealed class BoosterFactory : ScriptableObject
    {
        [SerializeField]
        private BoosterDefinition[] definitions;

        public BoosterDefinition[] Definitions { get { return definitions; } }

        public BoosterDefinition GetDefinition(BoosterType type)
        {
            return definitions.FirstOrDefault(d => d != null && d.Type == type);
        }

        public BoosterDefinition GetDefinition(string boosterName)
        {
            return definitions.FirstOrDefault(d => d != null && d.BoosterName == boosterName);
        }
    }
}
