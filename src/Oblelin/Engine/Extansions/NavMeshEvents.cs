using Oblelin.Engine.Events;

namespace Oblelin.Engine.Extansions
{
    public static class NavMeshEvents
    {
        /// <summary>
        /// Sent when a nav mesh build completes without error.
        /// </summary>
        public static readonly EventBusEvent UPDATED = new EventBusEvent();
    }
}
