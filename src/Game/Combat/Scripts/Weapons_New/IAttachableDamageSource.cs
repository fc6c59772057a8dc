/*
 * Damage source that is also a status effect and can be refreshed; it exposes its dealer, its init
 * flag and a settable damage handler.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    public interface IAttachableDamageSource: IDamageSource, IOwner, IStatusEffect, IRefreshable
    {
        public BaseDamageDealer DamageDealer { get; }
        public bool IsInited { get; }
        public DamageHandler DamageHandler { get; set; }
    }
}
