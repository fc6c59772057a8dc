/*
 * Clears the drone projection and then waits before moving on to the next node. It waits for
 * DroneEventsHelpers.WaitUntilInPosition(false) or for a cancel, whichever comes first.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using Oblelin.Engine.Events;
using Game.Drone;
using Oblelin.Engine;
using Sirenix.Serialization;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Gameplay", "ResetDrone")]
    public class ResetDroneNode : ExecutionNode
    {
        #region Private Fields
        [HideInInspector]
        [OdinSerializeAttribute]
        ExecutionNode m_nextNode;
        #endregion

        #region Public Methods
        public override async Task<ExecutionNode> Execute()
        {
            EventBus.Dispatch(DroneEvents.DRONE_PROJECT_SPRITE, (Sprite)null);
            // Task.WhenAny returns as soon as either task completes. Because the cancel check is a
            // task, Stop can end this wait.
            await Task.WhenAny(new Task[]
            {
                DroneEventsHelpers.WaitUntilInPosition(false),
                TaskUtils.WaitUntil(() => Canceled)
            });

            if (Canceled)
            {
                // On cancel it also dispatches DRONE_SET_IN_CONVERSATION with false and no
                // callback.
                EventBus.Dispatch(DroneEvents.DRONE_SET_IN_CONVERSATION, (false, (Action)null));
            }

            return m_nextNode;
        }
        #endregion
    }
}
