/*
 * Config component holding one float stamina modifier, exposed read-only through Value for generic
 * IValueGetter<float> readers.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Game.Character
{
    public struct PlayerStaminaModifierComponent : IConfigComponentData, IValueGetter<float>
    {
        [SerializeField, CreateProperty]
        private float m_value;

        public float Value => m_value;
    }
}
