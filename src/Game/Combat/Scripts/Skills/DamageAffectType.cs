/*
 * Single-bit values for where a damage modifier applies; None is zero, and there is no Flags
 * attribute.
 */
namespace Game.Combat.Scripts.Skills
{
    public enum DamageAffectType
    {
        None = 0,
        DealingAffect = 1 << 0,
        ReceivingAffect = 1 << 1,
        
        FinalAffect = 1 << 2
    }
}
