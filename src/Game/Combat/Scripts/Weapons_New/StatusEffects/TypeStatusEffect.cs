/*
 * Buff effect that copies its config's status type when constructed, so the config must not be
 * null; its countdown uses the config's duration.
 */
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    public class TypeStatusEffect : BaseStatusEffect<TypeStatusEffectConfig>
    {
        public StatusEffectType StatusEffectType { get; }

        public TypeStatusEffect(TypeStatusEffectConfig config) : base(config)
        {
            StatusEffectType = config.StatusEffectType;
        }
    }
}
