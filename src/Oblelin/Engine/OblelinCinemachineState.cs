/*
 * Holds the three camera logic components and announces its own creation and destruction on the
 * event bus, so OblelinAudioListener can use BuildModeCamera's Target. The destroyed event carries
 * this instance so that listeners can check whether it is the one they hold.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Engine
{
    public class OblelinCinemachineState : MonoSingleton<OblelinCinemachineState>
    {
        [UnityEngine.SerializeField]
        private CenterPlayerCameraLogic m_centerCamera;

        [UnityEngine.SerializeField]
        private BasePlanningCameraLogic m_buildModeCamera;
        [UnityEngine.SerializeField]
        private DynamicPlayerCameraLogic m_dynamicCamera;


        public CenterPlayerCameraLogic CenterCamera => m_centerCamera;
        public BasePlanningCameraLogic BuildModeCamera => m_buildModeCamera;
        public DynamicPlayerCameraLogic DynamicCamera => m_dynamicCamera;

        protected override void OnAwake()
        {
            EventBus.Dispatch(AudioSystemEvents.CINEMACHINE_STATE_CREATED, this);
        }
        protected override void OnMonoDestroy()
        {
            EventBus.Dispatch(AudioSystemEvents.CINEMACHINE_STATE_DESTROYED, this);
        }
    }
}
