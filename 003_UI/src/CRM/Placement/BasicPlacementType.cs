/*
 * Enumerates the basic CRM placement points, such as game launch, map ready, out of lives or a
 * sale being pressed.
 */
namespace CRM.Placement
{
    /// <summary>
    /// Basic placements
    /// </summary>
    public enum BasicPlacementType
    {
        BackToMap,
        GameEnd,
        GameLaunch,
        MapReady,
        OutOfCurrency,
        OutOfLives,
        PlayScreen,
        SalePressed,
        EndOfContent,
        MapSale
    }
}
