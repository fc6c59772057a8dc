/*
 * Serializable component with an integer maximum number of roll charges and a float recharge time.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.Character;

[Serializable]
public struct RollComponent : IComponentData
{
    public int RollMaxCharges;
    public float RollRechargeTime;
}
