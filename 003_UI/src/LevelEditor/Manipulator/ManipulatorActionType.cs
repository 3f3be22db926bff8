/*
 * Explicitly numbered level editor action kinds; PlaceBubbleAndModifier (7) is its own value, not
 * a flag combination.
 */
namespace LevelEditor.Manipulator
{
    public enum ManipulatorActionType
    {
        None = 0,
        PlaceBubble = 1,
        DeleteBubble = 2,
        Clear = 3,
        InsertRow = 4,
        PlaceModifier = 5,
        DeleteModifier = 6,
        PlaceBubbleAndModifier = 7,
        RemoveConnection = 8
    }
}
