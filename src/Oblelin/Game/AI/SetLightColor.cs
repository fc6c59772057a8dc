/*
 * Behavior-tree action that applies the shared colour to the drone's lights through SetLightsColor
 * and succeeds at once. The drone component is looked up once, on awake.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Oblelin.Game.Combat;

namespace Oblelin.Game.AI
{
    [TaskCategory("Drone Anomaly")]
    public class SetLightColor : Action
    {
        private DroneAnomalyLogic m_drone;

        [SerializeField]
        private SharedColor m_color;

        public override void OnAwake()
        {
            m_drone = GetComponent<DroneAnomalyLogic>();
        }

        public override TaskStatus OnUpdate()
        {
            m_drone.SetLightsColor(m_color.Value);
            return TaskStatus.Success;
        }
    }
}
