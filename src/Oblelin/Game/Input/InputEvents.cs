/*
 * Declares three shared event bus events for input binding changes. The rebound event carries the
 * changed binding's guid and the path it had before; the reset and update events carry no payload.
 */
using System;
using Oblelin.Engine.Events;
using UnityEngine.InputSystem;

namespace Oblelin.Game.Input
{
    public static class InputEvents
    {
        public static EventBusEvent<InputReboundPair> INPUT_REBOUND { get; } = new EventBusEvent<InputReboundPair>();
        public static EventBusEvent INPUT_RESET { get; } = new EventBusEvent();
        public static EventBusEvent INPUT_UPDATED { get; } = new EventBusEvent();

        /// <summary>
        /// Built through its constructor so that a listener gets both the binding id and its
        /// earlier path in one payload.
        /// </summary>
        public struct InputReboundPair
        {
            public Guid OblelinInputBindingGuid;
            public string PreviousPath;
            
            public InputReboundPair(Guid oblelinInputBindingGuid, string previousPath)
            {
                OblelinInputBindingGuid = oblelinInputBindingGuid;
                PreviousPath = previousPath;
            }
        }
    }
}
