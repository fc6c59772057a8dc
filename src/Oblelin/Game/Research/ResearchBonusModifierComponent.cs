/*
 * Config component whose float value is added as a flat amount to lab output once research that
 * holds it is done.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Game.Research
{
    public struct ResearchBonusModifierComponent : IConfigComponentData, IValueGetter<float>
    {
        [CreateProperty, SerializeField]
        private float m_value;
        public float Value => m_value;
    }
}
