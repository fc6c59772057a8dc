/*
 * Pool type for radial trails, built on the generic behaviour pool alone.
 */
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubeRadialTrailPool : BehaviourPool<HyperCubeRadialTrailLogic, HyperCubeRadialTrailPool>
    { }
}
