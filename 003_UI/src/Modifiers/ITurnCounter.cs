namespace Modifiers
{
    /// <summary>
    /// If a specific level modifier wants to know current turn count, it should implement this interface
    /// </summary>
    public interface ITurnCounter
    {
        /// <summary>
        /// This method is called by TurnCounterDataProvider to update the current turn number
        /// </summary>
        void SetTurnCount(int count);
    }
}
