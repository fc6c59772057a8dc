/*
 * Carries one float loot pickup range modifier as ECS config data, read through Value.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using Unity.Entities;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Game.Loot
{
    public struct LootSuckyRangeModifierComponent : IConfigComponentData, IValueGetter<float>
    {
        [SerializeField] [CreateProperty] private float m_value;
        public float Value => m_value;
    }
}
