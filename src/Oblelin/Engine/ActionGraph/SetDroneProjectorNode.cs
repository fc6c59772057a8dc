/*
 * Waits for DroneEventsHelpers.WaitUntilInPosition(true) or for a cancel, whichever comes first.
 * It then dispatches DRONE_PROJECT_SPRITE with m_projection, and with a null sprite when canceled.
 */
using Oblelin.Engine.Events;
using Game.Drone;
using System;
using System.Threading.Tasks;
using UnityEngine;
using Sirenix.Serialization;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Gameplay", "SetDroneProjector")]
    public class SetDroneProjectorNode : ExecutionNode
    {
        #region Private Fields
        [SerializeField]
        private Sprite m_projection;

        [HideInInspector]
        [OdinSerializeAttribute]
        ExecutionNode m_nextNode;
        #endregion

        #region Public Methods
        public async override Task<ExecutionNode> Execute()
        {
            await Task.WhenAny(new Task[]
            {
                DroneEventsHelpers.WaitUntilInPosition(true),
                TaskUtils.WaitUntil(() => Canceled)
            });

            // Canceled is checked after the wait, so a cancel that ends the wait dispatches null
            // instead of m_projection.
            if (Canceled)
            {
                EventBus.Dispatch(DroneEvents.DRONE_PROJECT_SPRITE, (Sprite)null);
            }
            else
            {
                EventBus.Dispatch(DroneEvents.DRONE_PROJECT_SPRITE, m_projection);
            }

            return m_nextNode;
        }
        #endregion
    }
}
