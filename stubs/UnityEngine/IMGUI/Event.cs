// Stand-in for UnityEngine.Event: the current GUI event.
namespace UnityEngine
{
    public sealed class Event
    {
    }
}
