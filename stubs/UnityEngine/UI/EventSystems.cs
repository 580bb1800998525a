// Stand-in for the Unity engine: UnityEngine.EventSystems (UIBehaviour, the base of the UI
// components; EventSystem with the selected object). No pointer or navigation events are sent.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
        public bool IsDestroyed() { return this == null; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentValue;
        GameObject selected;

        // The last enabled EventSystem, as Unity keeps it.
        public static EventSystem current
        {
            get { return currentValue != null && currentValue.isActiveAndEnabled ? currentValue : Object.FindObjectOfType<EventSystem>(); }
            set { currentValue = value; }
        }

        public GameObject firstSelectedGameObject;
        public bool sendNavigationEvents = true;
        public int pixelDragThreshold = 10;

        public GameObject currentSelectedGameObject { get { return selected; } }
        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting) return;
            alreadySelecting = true;
            this.selected = selected;
            alreadySelecting = false;
        }

        protected virtual void OnEnable() { currentValue = this; }
        protected virtual void OnDisable() { if (currentValue == this) currentValue = null; }
        protected virtual void Start() { if (selected == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject); }
    }
}
