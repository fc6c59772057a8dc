/*
 * Static event bus channels for damage, one per kind of notice: damage dealt, damage received,
 * destructibles hit and damage affects ignored. Senders and listeners meet only by using the same
 * static field, and each field is typed to its argument class.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.Character;
using Game.AI.Scripts;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class DamageEvent
    {
        public static readonly EventBusEvent<BaseDamageEventArgs> DEAL_DAMAGE_EVENT =
            new EventBusEvent<BaseDamageEventArgs>();

        public static readonly EventBusEvent<BaseDamageEventArgs> RECEIVE_DAMAGE_EVENT =
            new EventBusEvent<BaseDamageEventArgs>();

        public static readonly EventBusEvent<DestructiblesDamageEventArgs> DESTRUCTIBLES_DAMAGE_EVENT = 
            new EventBusEvent<DestructiblesDamageEventArgs>();

        public static readonly EventBusEvent<AffectedDamageEventArgs> DAMAGE_AFFECTED_IGNORED =
            new EventBusEvent<AffectedDamageEventArgs>();
    }
}
