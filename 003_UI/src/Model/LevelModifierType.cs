/*
 * Level-wide modifier kinds, with None as the default zero value.
 */
namespace Model
{
    public enum LevelModifierType
    {
        None,
        ExtendedAimline,
        DisplayRowNumbers,
        ExtendedQueue,
        Umbrella,
    }
}
