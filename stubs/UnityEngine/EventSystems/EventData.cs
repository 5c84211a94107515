// Stand-in for the Unity engine: the event data the UI handlers receive (UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    // One pointer's state from press to release, as the handlers see it.
    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public RaycastResult pointerCurrentRaycast;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public bool eligibleForClick;
        public bool dragging;
    }
}
