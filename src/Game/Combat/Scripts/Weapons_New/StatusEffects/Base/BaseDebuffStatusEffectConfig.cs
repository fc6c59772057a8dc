/*
 * Fixes the group of every debuff config to DEBUFF instead of serializing it.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    public abstract class BaseDebuffStatusEffectConfig : BaseStatusEffectConfig
    {
        public override StatusEffectGroupType GroupType => StatusEffectGroupType.DEBUFF;
    }
}
