/*
 * Bus events that switch a turret's allegiance or state; TurretLogic listens to both.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Combat;

namespace Oblelin.Game
{
    public class TurretEvents
    {
        public static readonly EventBusEvent<TurretType> SET_TURRET_TYPE = new EventBusEvent<TurretType>();
        public static readonly EventBusEvent<TurretState> SET_TURRET_STATE = new EventBusEvent<TurretState>();
    }
}
