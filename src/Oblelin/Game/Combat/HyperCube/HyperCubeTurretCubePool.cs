/*
 * Binds BehaviourPool to turret cubes, and all pooling comes from that base.
 */
namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubeTurretCubePool : global::Game.Combat.Scripts.Weapons_New.BehaviourPool<Game.Combat.HyperCube.HyperCubeTurretCubeLogic, Game.Combat.HyperCube.HyperCubeTurretCubePool> { }
}
