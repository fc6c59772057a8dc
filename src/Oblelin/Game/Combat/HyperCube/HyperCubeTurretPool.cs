/*
 * Binds BehaviourPool to turrets, and all pooling comes from that base.
 */
namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubeTurretPool : global::Game.Combat.Scripts.Weapons_New.BehaviourPool<Game.Combat.HyperCube.HyperCubeTurretLogic, Game.Combat.HyperCube.HyperCubeTurretPool> { }
}
