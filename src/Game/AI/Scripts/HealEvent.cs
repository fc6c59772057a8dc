using Oblelin.Engine.Events;

namespace Game.AI.Scripts
{
    /// <summary>
    /// Event bus channel for health restored on a damageable.
    /// </summary>
    public class HealEvent
    {
        public static readonly EventBusEvent<BaseHealEventArgs> HEAL_EVENT =
            new EventBusEvent<BaseHealEventArgs>();
    }
}
