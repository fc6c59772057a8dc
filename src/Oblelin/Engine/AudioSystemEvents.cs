/*
 * Event-bus keys that announce when the audio camera and the camera-state holder appear or go
 * away. OblelinAudioCamera and OblelinCinemachineState dispatch them, and OblelinAudioListener
 * listens so it can track the current instances.
 */
using UnityEngine;
using Oblelin.Engine.Events;

namespace Oblelin.Engine
{
    public static class AudioSystemEvents
    {
        public static EventBusEvent<Camera> CAMERA_CREATED { get; } = new EventBusEvent<Camera>();
        public static EventBusEvent<Camera> CAMERA_DESTROYED { get; } = new EventBusEvent<Camera>();
        
        public static EventBusEvent<OblelinCinemachineState> CINEMACHINE_STATE_CREATED { get; } = new EventBusEvent<OblelinCinemachineState>();
        public static EventBusEvent<OblelinCinemachineState> CINEMACHINE_STATE_DESTROYED { get; } = new EventBusEvent<OblelinCinemachineState>();
    }
}
