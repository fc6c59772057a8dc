using Oblelin.Engine.Events;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// A collection of constant status effect events.
    ///
    /// Created because A) causing cascading issues with StructureDamageable and Enemy behavior in EventBusEvent system.
    /// Hacky but works in tandem with listener & emitter.
    /// </summary>
    public static class StatusEffectEvents
    {
        /// <summary>
        /// Status state active event bus.
        /// </summary>
        public static EventBusEvent<StatusEffectType> STATUS_STATE_ACTIVE { get; } = new EventBusEvent<StatusEffectType>();
        
        /// <summary>
        /// Status state inactive event bus.
        /// </summary>
        public static EventBusEvent<StatusEffectType> STATUS_STATE_INACTIVE { get; } = new EventBusEvent<StatusEffectType>();
        
        /// <summary>
        /// Status effect activated event bus.
        /// </summary>
        public static EventBusEvent<BaseStatusEffectEventArgs> STATUS_EFFECT_ACTIVATED { get; } = new EventBusEvent<BaseStatusEffectEventArgs>();
        
        /// <summary>
        /// Status event deattached event bus.
        /// </summary>
        public static EventBusEvent<BaseStatusEffectEventArgs> STATUS_EFFECT_DEATTACHED { get; } = new EventBusEvent<BaseStatusEffectEventArgs>();
        
        /// <summary>
        /// Status effect triggered event bus.
        /// </summary>
        public static EventBusEvent<BaseStatusEffectEventArgs> STATUS_EFFECT_TRIGGERED { get; } = new EventBusEvent<BaseStatusEffectEventArgs>();
    }
}
