/*
 * Declares two static event-bus events: DEATH carries AICharacterDeathData, and SPAWNED carries an
 * ECS Entity paired with its CreatureCharacterLogic.
 */
using Oblelin.Engine.Events;
using Unity.Entities;

namespace Oblelin.Game.AI
{
    public class CreatureEvents
    {
        public static readonly EventBusEvent<AICharacterDeathData> DEATH = new();
        public static readonly EventBusEvent<System.ValueTuple<Entity, CreatureCharacterLogic>> SPAWNED = new();
    }
}
