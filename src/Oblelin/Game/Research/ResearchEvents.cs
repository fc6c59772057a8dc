/*
 * Declares the static event-bus events raised as research moves through its lifecycle, plus the
 * payload describing how a science lab's queue changed.
 */
using Oblelin.Engine.Events;
using Unity.Entities;
using UnityEngine.Assertions;

namespace Oblelin.Game.Research
{
    public class ResearchEvents
    {
        public static readonly EventBusEvent<(ResearchConfig config, int progress)> ON_RESEARCH_PROGRESS_CHANGED = new();
        public static readonly EventBusEvent<ResearchConfig> ON_RESEARCH_UNLOCKED = new();
        public static readonly EventBusEvent<ResearchConfig> ON_RESEARCH_STARTED = new();
        public static readonly EventBusEvent<ResearchConfig> ON_RESEARCH_RESEARCHED = new();
        public static readonly EventBusEvent<ResearchConfig> ON_RESEARCH_STOPPED = new();
        public static readonly EventBusEvent<ResearchConfig> ON_RESEARCH_RESUMED = new();
        public static readonly EventBusEvent ON_RESEARCH_STATE_CHANGED = new();

        public static readonly EventBusEvent<ResearchQueueChangeEvent> ON_RESEARCH_QUEUE_CHANGED = new();

        public struct ResearchQueueChangeEvent
        {
            public enum Change
            {
                Add,
                Removed,
                Moved
            }

            public Entity ScienceLab;

            public Change Mode;

            public Entity Entity;
            /// <summary>
            /// ResearchHelper sets this to -1 for Add and Removed, and to the old position for
            /// Moved.
            /// </summary>
            public int OriginIndex;
            /// <summary>
            /// The position the entry now has for Add and Moved, or the position it had before
            /// removal for Removed.
            /// </summary>
            public int Index;
        }
    }
}
