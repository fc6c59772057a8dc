/*
 * Config data holding a production bonus as a fraction, for example 0.35 for 35 percent, and the
 * production building type it applies to, exposed through read-only getters.
 */
using Oblelin.Game.Research;
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Game.Production
{
    public struct ProductionBonusModifierComponent : IConfigComponentData,
        IValueGetter<float>, ITypeGetter<ProductionBuildingType>
    {
        [SerializeField] [CreateProperty] private float m_value;
        [CreateProperty] [SerializeField] private ProductionBuildingType m_type;

        // Percentage amount (0.35f for 35%)
        public float Value => m_value;
        public ProductionBuildingType Type => m_type;
    }
}
