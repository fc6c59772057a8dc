/*
 * Per-prototype pool of BulletTrail objects, fully inherited from BehaviourPool.
 */
namespace Game.Combat.Scripts.Weapons_New
{

    public class BulletTrailPool : BehaviourPool<BulletTrail, BulletTrailPool>
    {

    }
}
