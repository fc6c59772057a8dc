/*
 * Behavior-tree action that passes the configured phase to the drone's SetPhase and succeeds in
 * the same update.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
    [TaskCategory("Drone Anomaly")]
    public class SetDroneMinibossPhase : CharacterAction<DroneAnomalyLogic>
    {
        [SerializeField]
        private DroneAnomalyLogic.DroneMinibossPhase m_phase;

        public override TaskStatus OnUpdate()
        {
            Character.SetPhase(m_phase);

            return TaskStatus.Success;
        }
    }
}
