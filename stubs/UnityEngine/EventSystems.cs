// Stand-in for the Unity engine's event system types (UnityEngine.EventSystems): UIBehaviour and the pointer event data handed to UI handlers.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }
}
