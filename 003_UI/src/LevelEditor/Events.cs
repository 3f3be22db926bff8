namespace LevelEditor
{
	/// <summary>
	/// Action changed event.
	/// </summary>
	public sealed class ActionChangedEvent : GameEvent
	{
	}

	/// <summary>
	/// Clear level event.
	/// </summary>
	public sealed class ClearLevelEvent : GameEvent
	{
	}

	/// <summary>
	/// Level editor load event.
	/// </summary>
	public class LevelEditorLoadEvent : GameEvent
	{
	}

	/// <summary>
	/// Level modified event.
	/// </summary>
	public sealed class LevelModifiedEvent : GameEvent
	{
	}

	/// <summary>
	/// Load puzzle event.
	/// </summary>
	public sealed class LoadPuzzleEvent : GameEvent
	{
		/// <summary>
		/// Index of the puzzle to load.
		/// </summary>
		public int puzzleIndex;
	}

	/// <summary>
	/// Random bubbles event.
	/// </summary>
	public sealed class RandomBubblesChangedEvent : GameEvent
	{
	}
}
