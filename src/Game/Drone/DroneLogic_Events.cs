/*
 * Declares the drone event keys and a helper that lets callers await the drone reaching its
 * conversation position.
 */
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Dialog;
using UnityEngine;

namespace Game.Drone
{
    public class DroneEvents
    {
        public static readonly EventBusEvent<Sprite> DRONE_PROJECT_SPRITE = new();
        public static readonly EventBusEvent<LiteDialogActor> DRONE_PROJECT_ACTOR = new();
        public static readonly EventBusEvent<LiteDialogActor> DRONE_CANCEL_PROJECT_ACTOR = new();
        public static readonly EventBusEvent<(bool, System.Action)> DRONE_SET_IN_CONVERSATION = new();
    }

    public class DroneEventsHelpers
    {
        public static async Task WaitUntilInPosition(bool inConversation)
        {
            var inPosition = false;

            // The callback only flips this local flag, and the task completes once a listener such
            // as DroneLogic invokes it.
            EventBus.Dispatch(DroneEvents.DRONE_SET_IN_CONVERSATION, (inConversation, () => inPosition = true));
            
            await TaskUtils.WaitUntil(() => inPosition);
        }
    }
}
