// Stand-in for the Unity engine (not Unity's code): the EventSystem that tracks the selected UI object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // The first live EventSystem; a later one takes over only when it is gone.
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        private void Awake()
        {
            if (!current)
            {
                current = this;
            }
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            currentSelectedGameObject = selected;
        }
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
    }
}
