/*
 * Base for serializable affects that alter a DamageHandler and can copy themselves.
 */
using Game.Combat.Scripts.Weapons_New;

namespace Game.AI.Scripts
{
    [System.Serializable]
    public abstract class BaseDamageAffect
    {
        public abstract void Affect(DamageHandler damageHandler);
        public abstract BaseDamageAffect GetCopy();
    }
}
