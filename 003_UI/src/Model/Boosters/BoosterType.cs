/// <summary>
/// Enumerates the different types of boosters
/// </summary>
namespace Model.Boosters
{
    public enum BoosterType
    {
        /// <summary>
        /// None is 0. Umbrella also appears in LevelModifierType as a separate value.
        /// </summary>
        None,
        SuperAim,
        SuperSwap,
        BeachBallBurst,
        Fireworks,
        RootBeerBlast,
        Umbrella,
    }
}
