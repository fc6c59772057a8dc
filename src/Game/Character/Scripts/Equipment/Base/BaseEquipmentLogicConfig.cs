/*
 * Empty abstract ScriptableObject that every equipment logic config asset derives from.
 */
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;

namespace Game.Character.Scripts.Equipment.Base
{
    public abstract class BaseEquipmentLogicConfig : ScriptableObject
    {
    }
}
