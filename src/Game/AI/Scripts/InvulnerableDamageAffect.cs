/*
 * Damage affect that marks every hit it handles as ignored; it holds no state, so GetCopy just
 * builds a fresh instance.
 */
using System;
using Game.Combat.Scripts.Weapons_New;

namespace Game.AI.Scripts
{
    /// <summary>
    /// Ignores every hit while attached.
    /// </summary>
    [Serializable]
    public class InvulnerableDamageAffect : BaseDamageAffect
    {
        public override BaseDamageAffect GetCopy() => new InvulnerableDamageAffect();

        public override void Affect(DamageHandler damageHandler)
        {
            damageHandler.SetIgnored(true);
        }
    }
}
