/*
 * Level editor subcategories; unlike the primary categories, None here is 0.
 */
namespace LevelEditor
{
    public enum EditorSecondaryCategory
    {
        None = 0,
        Birds = 1,
        Boss = 2,
        Ropes = 3,
        Others = 4
    }
}
