/*
 * Energy pool: a recharge adds to Value, clamps it to 0..MaxValue and returns the change actually
 * applied, so 20 at 90 of 100 returns 10.
 */
using System;
using Oblelin.Engine;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.General.Scripts.Player
{
    [Serializable]
    public class EnergyLimiterLogic : BaseLimiterLogic
    {
        public float RechargeByValue(float rechargeValue)
        {
            var prev = Value;

            var result = rechargeValue + Value;
            result = Mathf.Clamp(result, 0, MaxValue);
            Value = result;

            return Value - prev;
        }
    }
}
