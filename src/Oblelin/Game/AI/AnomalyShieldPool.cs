/*
 * Pool type BehaviourPool uses to hand out AnomalyShieldDamageable instances.
 */
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class AnomalyShieldPool : BehaviourPool<AnomalyShieldDamageable, AnomalyShieldPool>
    {
    }
}
