/*
 * Pools DRigidBody instances per prototype through BehaviourPool, adding nothing.
 */
using Fracturing;

namespace Game.Combat.Scripts.Weapons_New
{
    public class DRigidBodyPool : BehaviourPool<DRigidBody, DRigidBodyPool>
    {
        
    }
}
