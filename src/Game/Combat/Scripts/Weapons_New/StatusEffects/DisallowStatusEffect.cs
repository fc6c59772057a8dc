/*
 * Debuff effect that copies the config's action type once at construction, so it needs a non-null
 * config.
 */
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    public class DisallowStatusEffect : BaseStatusEffect<DisallowStatusEffectConfig>
    {
        public ActionType ActionType { get; }
        
        public DisallowStatusEffect(DisallowStatusEffectConfig config) : base(config)
        {
            ActionType = Config.Status;
        }
    }
}
