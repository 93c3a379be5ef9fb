// Stand-in for Unity's event system (UnityEngine.EventSystems): the current EventSystem, a raycast that
// gives the UI object under the pointer for the frame of a player's UI click or press (nothing for
// world taps), the selected object, and the pointer handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>The UI object under the pointer this frame, set by the player.</summary>
        internal static GameObject pointerOver;

        public GameObject currentSelectedGameObject { get; internal set; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            if (pointerOver != null) raycastResults.Add(new RaycastResult { gameObject = pointerOver });
        }

        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }
    }
}
