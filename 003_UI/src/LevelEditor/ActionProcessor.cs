using UnityEngine.EventSystems;

namespace LevelEditor
{
    /// <summary>
    /// Handles the pointer events of the level display in one editing mode (painting or
    /// selecting); ClickActionHandler passes each event to the processor of the current mode.
    /// </summary>
    public interface ActionProcessor : IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
    }
}
