// Stand-in for the Unity engine: the UI event system's types (there is no UI raycasting here).
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem)
            : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public bool dragging { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        /// <summary>The last enabled event system, null when none is enabled.</summary>
        public static EventSystem current
        {
            get { return s_Current ? s_Current : null; }
            set { s_Current = value; }
        }

        /// <summary>Always false: nothing is raycast against the UI here.</summary>
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        void OnEnable()
        {
            s_Current = this;
        }

        void OnDisable()
        {
            if (s_Current == this)
                s_Current = null;
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
