// Stand-in for UnityEngine.EventSystems.EventTrigger: a component forwarding events to listeners (the game only imports it).
namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour
    {
    }
}
