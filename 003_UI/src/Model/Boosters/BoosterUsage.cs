/// <summary>
/// Enumerates the different times a booster can be used
/// </summary>
namespace Model.Boosters
{
    public enum BoosterUsage
    {
        /// <summary>
        /// PreLevel is 0, and so it is the default usage.
        /// </summary>
        PreLevel,   // at start of level, before the player can interact with the level
        InLevel     // during level play, after the player can interact with the level
    }
}
