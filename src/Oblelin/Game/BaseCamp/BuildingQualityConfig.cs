using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    /// <summary>
    /// Read through the singleton instance, so only one asset of this type is expected.
    /// </summary>
    [CreateAssetMenu(menuName="Oblelin/BuildingQualityConfig")]
    public class
        BuildingQualityConfig : Oblelin.Engine.SingletonScriptableObject<BuildingQualityConfig>
    {
        /// <summary>
        /// modifier in the calculation of the bonus that comes from an employee
        /// in the quality calculation.
        /// it appies for all job slots and all attributes
        /// </summary>
        [SerializeField][Tooltip("modifier in the calculation of the bonus that comes from an employee in the quality calculation.\n it appies for all job slots and all attributes")]
        private float m_attributeBonus;

        /// <summary>
        /// Read-only at runtime; the value is set only from the inspector.
        /// </summary>
        public float AttributeBonus => m_attributeBonus;
    }
}
