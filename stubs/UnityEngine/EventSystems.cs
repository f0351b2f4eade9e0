// Stand-in for the Unity engine's event system (UnityEngine.EventSystems.EventSystem): which
// enabled event system is current, and which UI object it has selected.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        public GameObject firstSelectedGameObject;
        public GameObject currentSelectedGameObject { get; private set; }

        // the first enabled event system
        public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        private void OnEnable() { systems.Add(this); }
        private void OnDisable() { systems.Remove(this); }
        private void Start()
        {
            if (currentSelectedGameObject == null) SetSelectedGameObject(firstSelectedGameObject);
        }
    }
}
