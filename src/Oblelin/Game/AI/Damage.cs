/*
 * Base asset for one kind of damage; each subclass decides how a hit applies to its receiver.
 */
using Game.AI.Scripts;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public abstract class Damage : ScriptableObject
    {
        public abstract void Apply(DamageReceiver receiver, IDamageable damageable, DamageStats stats, BaseCharacterLogic owner);
    }
}
