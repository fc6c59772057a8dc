/*
 * Pool of reusable drop pods, built on the generic BehaviourPool.
 */
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.Combat.Missions
{
    public class RedeployPodPool : BehaviourPool<RedeployPodLogic, RedeployPodPool> { }
}
