// Stand-in for Unity's EventSystem: the selected UI object, and whether the pointer is over UI,
// which the host sets with pointerOverUI.
namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        // Host: true while the pointer is over a UI element.
        public bool pointerOverUI;

        private GameObject _selected;

        public static EventSystem current
        {
            get
            {
                foreach (var system in Engine.Live<EventSystem>())
                    if (system.enabled) return system;
                return null;
            }
        }

        public GameObject currentSelectedGameObject => _selected;

        public void SetSelectedGameObject(GameObject selected) => _selected = selected;

        public bool IsPointerOverGameObject() => pointerOverUI && _selected != null;
    }
}
