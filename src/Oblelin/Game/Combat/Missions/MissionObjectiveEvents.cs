/*
 * Declares the objective events on the EventBus and the payload that pairs an objective's data
 * with its graph node. OBJECTIVE_OVER and SUB_OBJECTIVE_UPDATE are dispatched by
 * MissionObjectiveLogic, and the sub-objective update also carries the id of the target just
 * completed.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;

namespace Oblelin.Game.Combat.Missions
{
    /// <summary>
    /// Wraps a 'MissionObjectiveData' and its related 'MissionObjectivesGraph.Node' config node
    /// for objective-related event dispatch.
    /// </summary>
    public struct MissionObjectiveEventData
    {
        /// <summary>
        /// Both properties are get-only, so a dispatched payload cannot be repointed at another
        /// objective.
        /// </summary>
        public MissionObjectiveData Data { get; }
        public MissionObjectivesGraph.Node Node { get; }
        
        public MissionObjectiveEventData(MissionObjectiveData data, MissionObjectivesGraph.Node node)
        {
            Data = data;
            Node = node;
        }

        /// <summary>
        /// Compares Data and Node by reference, since neither type overloads ==, so two payloads
        /// built for the same objective are equal.
        /// </summary>
        public static bool operator ==(MissionObjectiveEventData d1, MissionObjectiveEventData d2)
        {
            return d1.Data == d2.Data && d1.Node == d2.Node;
        }
        
        public static bool operator !=(MissionObjectiveEventData d1, MissionObjectiveEventData d2)
        {
            return d1.Data != d2.Data || d1.Node != d2.Node;
        }

        /// <summary>
        /// Equals and GetHashCode use the default value-type behaviour, which compares the two
        /// fields with their own Equals rather than calling the operators above.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public static class MissionObjectiveEvents
    {
        public static readonly EventBusEvent<MissionObjectiveEventData>                            OBJECTIVE_STARTED               = new EventBusEvent<MissionObjectiveEventData>();
        /// <summary>
        /// The tuple pairs the objective payload with the completed target's id, readable by
        /// listeners as data and subObjId.
        /// </summary>
        public static readonly EventBusEvent<(MissionObjectiveEventData data, UniqueId subObjId)>  SUB_OBJECTIVE_UPDATE            = new EventBusEvent<(MissionObjectiveEventData, UniqueId)>();
        public static readonly EventBusEvent<MissionObjectiveEventData>                            OBJECTIVE_OVER                  = new EventBusEvent<MissionObjectiveEventData>();

        public static readonly EventBusEvent<MissionObjectiveEventData>                            OBJECTIVE_MIDDLE_LOGIC_STARTED  = new EventBusEvent<MissionObjectiveEventData>();
        public static readonly EventBusEvent<MissionObjectiveEventData>                            OBJECTIVE_MIDDLE_LOGIC_OVER     = new EventBusEvent<MissionObjectiveEventData>();
    }
}
