// Stand-in for UnityEngine.Event: the current IMGUI event (there is none outside a GUI pass).
namespace UnityEngine
{
    public sealed class Event
    {
        public static Event current { get; set; }

        public EventType type { get; set; }
    }
}
