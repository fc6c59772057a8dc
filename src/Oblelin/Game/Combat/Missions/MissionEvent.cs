/*
 * Event-bus keys for mission start and end and for related gameplay signals. The two mission
 * events carry the MissionData, the crew expedition event carries an int, and the other events
 * carry no payload.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Story;

namespace Oblelin.Game.Combat.Missions
{
    public static class MissionEvent
    {
        public static readonly EventBusEvent<MissionData> MISSION_STARTED = new EventBusEvent<MissionData>();
        public static readonly EventBusEvent<MissionData> MISSION_OVER = new EventBusEvent<MissionData>();
        public static readonly EventBusEvent ENEMY_DEATH = new EventBusEvent();
        public static readonly EventBusEvent SPAWN_REDEPLOY_POD = new EventBusEvent();
        public static readonly EventBusEvent<int> ACTIVATE_CREW_EXPEDITION = new EventBusEvent<int>();
    }
}
