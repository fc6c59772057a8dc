/*
 * Overrides Damage but only passes it to the base and returns its result.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class GateDamageable : BaseDamageable
    {
        public override float Damage(float damage)
        {
            float returnValue = base.Damage(damage);

            return returnValue;
        }
    }
}
