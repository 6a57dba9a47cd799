// Stand-in for Unity's engine (not the real engine): event system; the host's part raises pointer events.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class EventSystem : UIBehaviour
    {
        // The last enabled event system, as in Unity.
        public static EventSystem current { get; set; }

        void OnEnable() { current = this; }

        // No UI is hit-tested here: the pointer is never over a UI element.
        public bool IsPointerOverGameObject() => false;
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }

        // Screen-space overlay canvases have no camera.
        public Camera pressEventCamera => null;
    }
}
