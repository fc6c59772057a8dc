/*
 * Config component pairing a float multiplier with the production building type it applies to;
 * both are serialized and exposed read-only through the type and value getter interfaces.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using Unity.Entities;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Game.Production
{
    public struct ProductionMultiplierModifierComponent : IConfigComponentData, ITypeGetter<ProductionBuildingType>, IValueGetter<float>
    {
        [CreateProperty, SerializeField]
        private float m_value;

        [CreateProperty, SerializeField]
        private ProductionBuildingType m_type;

        public float Value => m_value;
        public ProductionBuildingType Type => m_type;
    }
}
