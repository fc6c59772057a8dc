/*
 * Per-prototype pool of BulletV2Model objects, fully inherited from BehaviourPool.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;

namespace Game.Combat.Scripts.Weapons_New
{
    public class BulletV2Pool : BehaviourPool<BulletV2Model, BulletV2Pool>
    {

    }
}
