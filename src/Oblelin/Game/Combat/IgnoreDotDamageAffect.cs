using System;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.Combat
{
    /// <summary>
    /// Receiving affect that ignores damage over time, i.e. hits from damage sources attached to
    /// the target such as poison.
    /// </summary>
    [Serializable]
    public class IgnoreDotDamageAffect : BaseDamageAffect
    {
        public override void Affect(DamageHandler damageHandler)
        {
            if (!damageHandler.IsIgnored && damageHandler.DamageSource is IAttachableDamageSource)
            {
                damageHandler.SetIgnored(true);
            }
        }

        public override BaseDamageAffect GetCopy() => new IgnoreDotDamageAffect();
    }
}
