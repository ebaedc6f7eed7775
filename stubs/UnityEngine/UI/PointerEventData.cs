// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity engine).
namespace UnityEngine.EventSystems
{
    /// <summary>One pointer's state for an event; positions are screen pixels.</summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1
        }

        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
    }
}
