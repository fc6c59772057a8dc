/*
 * Singleton asset listing promotion configs; PromotionManager creates one PromotionData per entry,
 * indexed by its list position.
 */
using Oblelin.Engine;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/Config/Promotion/Promotion System Configuration")]
public class PromotionSystemConfiguration : SingletonScriptableObject<PromotionSystemConfiguration>
{
    [SerializeField]
    private List<PromotionConfig> m_promotionConfigs = new List<PromotionConfig>();

    public List<PromotionConfig> PromotionConfigs => m_promotionConfigs;
}
