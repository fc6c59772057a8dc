/*
 * Pool type for TrailController instances, built on BehaviourPool.
 */
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.Combat.HyperCube
{
    public class TrailControllerPool : BehaviourPool<TrailController, TrailControllerPool>
    {
    }
}
