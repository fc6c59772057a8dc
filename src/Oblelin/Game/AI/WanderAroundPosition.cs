/*
 * Wandering action centered on a shared position with a shared radius. The class only supplies
 * these two values to the base wander logic.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace Oblelin.Game.AI
{
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Movement")]
    public class WanderAroundPosition : AbstractWander
    {
        [SerializeField]
        private SharedVector3 m_wanderPosition;
        [SerializeField]
        private SharedFloat m_wanderRadius;

        protected override Vector3 WanderCenter => m_wanderPosition.Value;
        protected override float WanderRadius => m_wanderRadius.Value;
    }
}
