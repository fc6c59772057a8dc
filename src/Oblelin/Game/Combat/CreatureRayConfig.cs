/*
 * Bullet config asset whose executor is a CreatureRayExecutor. All other settings come from
 * BulletV2Config.
 */
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "CreatureRayConfig", menuName = "Weapons/Creatures/CreatureRayConfig", order = 0)]
    public class CreatureRayConfig : BulletV2Config
    {
        public override IDamageSourceExecutor CreateExecutor()
        {
            return new CreatureRayExecutor(this);
        }
    }
}
