// Stand-in for the Unity engine: UnityEngine.EventSystems.PointerEventData, a pointer press or drag.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public InputButton button { get; set; }

        public Vector2 position { get; set; }

        public Camera pressEventCamera { get; set; }
    }
}
