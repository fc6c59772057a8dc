/*
 * Event bus channels announcing that a damage source was created or destroyed, with their argument
 * classes; the created notice also carries the weapon type, while the destroyed notice carries
 * only the source itself.
 */
using Oblelin.Engine.Events;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Oblelin.Game.AI
{
    public class DamageSourceEvent
    {
        public static readonly EventBusEvent<DamageSourceCreatedEventArgs> CREATED_EVENT =
            new EventBusEvent<DamageSourceCreatedEventArgs>();

        public static readonly EventBusEvent<DamageSourceDestroyedEventArgs> DESTROYED_EVENT =
            new EventBusEvent<DamageSourceDestroyedEventArgs>();
    }

    public class DamageSourceCreatedEventArgs
    {
        public WeaponType WeaponType { get; set; }
        public IDamageSource DamageSource { get; set; }
    }

    public class DamageSourceDestroyedEventArgs
    {
        public IDamageSource DamageSource { get; set; }
    }
}
