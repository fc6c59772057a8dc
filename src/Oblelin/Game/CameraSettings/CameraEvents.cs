/*
 * Declares three static event bus keys for camera code: SET_FOV carries a float value, while the
 * two player events are dispatched without any payload.
 */
using Oblelin.Engine.Events;
using UnityEngine;

namespace Oblelin.Game.CameraSettings
{
    public class CameraEvents
    {
        // 比如 InspectInteractorHandler调用, 动态调整FOV来模拟缩放
        public static readonly EventBusEvent<float> SET_FOV = new EventBusEvent<float>();
        
        // 直接修改transform的敌人, emm, 调用此方法
        public static readonly EventBusEvent PLAYER_ON_ANIMATOR_MOVE = new EventBusEvent();
        
        // 玩家y变化过大, 太高就用CameraRoot, 一般不用改
        public static readonly EventBusEvent PLAYER_POS_Y_SUDDEN_JUMP = new EventBusEvent();
    }
}
