/*
 * Config component holding one float research multiplier, stored privately and read through Value.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Game.Research
{
    public struct ResearchMultiplierModifierComponent : IConfigComponentData, IValueGetter<float>
    {
        [CreateProperty] [SerializeField] private float m_value;
        public float Value => m_value;
    }
}
