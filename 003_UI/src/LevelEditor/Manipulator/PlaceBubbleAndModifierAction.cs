namespace LevelEditor.Manipulator
{
    /// <summary>
    /// Puts a bubble of the manipulator's type in the cell and gives it the manipulator's modifier
    /// (e.g. a bubble of a random group).
    /// </summary>
    [ManipulatorAction(ManipulatorActionType.PlaceBubbleAndModifier)]
    public class PlaceBubbleAndModifierAction : ManipulatorAction
    {
        private readonly PlaceBubbleAction placeBubble = new PlaceBubbleAction();
        private readonly PlaceModifierAction placeModifier = new PlaceModifierAction();

        public void Perform(LevelManipulator manipulator, GridPosition gridCoord)
        {
            this.placeBubble.Perform(manipulator, gridCoord);
            this.placeModifier.Perform(manipulator, gridCoord);
        }

        public void PerformAlternate(LevelManipulator manipulator, GridPosition gridCoord)
        {
            this.placeBubble.PerformAlternate(manipulator, gridCoord);
        }
    }
}
