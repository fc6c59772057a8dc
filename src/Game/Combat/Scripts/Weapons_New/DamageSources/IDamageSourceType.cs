/*
 * Lets an implementer report its DamageSourceType.
 */
namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
    public interface IDamageSourceType
    {
        public DamageSourceType DamageSourceType { get; }
    }
}
