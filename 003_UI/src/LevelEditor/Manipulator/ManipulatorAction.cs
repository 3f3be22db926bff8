/*
 * A level editor action applied at a grid position, in a normal and an alternate form.
 */
namespace LevelEditor.Manipulator
{
    public interface ManipulatorAction
    {
        void Perform(LevelManipulator manipulator, GridPosition gridCoord);
        void PerformAlternate(LevelManipulator manipulator, GridPosition gridCoord);
    }
}
