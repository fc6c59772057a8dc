/*
 * Config component carrying one float; GetMaxCloningCharges reads it through ResearchEffectGetter
 * and adds it, truncated to int, to the charge cap.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using Unity.Entities;
using Unity.Properties;
using UnityEngine;

namespace Game.General.Scripts.Building.CloningFacility
{
    [Serializable]
    public struct CloningChargesModifierComponent : IConfigComponentData, IValueGetter<float>
    {
        [CreateProperty, SerializeField]
        private float m_value;

        public float Value => m_value;
    }
}
