// Stand-in for the Unity engine: UnityEngine.EventSystems (UIBehaviour, the base of the UI
// components; EventSystem). No pointer or navigation events are sent, and the selection is not
// kept: nothing reads it.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public void SetSelectedGameObject(GameObject selected) { }
    }
}
