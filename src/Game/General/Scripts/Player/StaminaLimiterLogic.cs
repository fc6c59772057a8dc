/*
 * A stamina limiter that uses only the behaviour it inherits, with nothing added.
 */
using System;
using Game.General.Scripts.Player.Base;

namespace Game.General.Scripts.Player {
    [Serializable]
    public class StaminaLimiterLogic : BaseLimiterLogic {
        
    }
}
