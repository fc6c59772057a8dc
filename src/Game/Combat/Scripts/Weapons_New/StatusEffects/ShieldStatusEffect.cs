/*
 * Buff effect with a settable ShieldHP that starts at 0 and is not filled from the config here.
 */
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    public class ShieldStatusEffect : BaseStatusEffect<ShieldStatusEffectConfig>
    {
        public float ShieldHP { get; set; }
        
        public ShieldStatusEffect(ShieldStatusEffectConfig config) : base(config)
        {
        }
    }
}
