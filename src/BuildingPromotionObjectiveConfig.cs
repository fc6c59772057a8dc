/*
 * Config asset for a building-related promotion objective. The objective type chooses whether
 * derelict restorations are counted or existing buildings of one BuildingConfig are counted.
 * BuildingAmount is the target and defaults to 1.
 */
using Oblelin.Game.Building;
using UnityEngine;

[CreateAssetMenu(fileName = "BuildingPromotionObjectiveConfig", menuName = "Oblelin/Config/Promotion/BuildingPromotionObjectiveConfig")]
public class BuildingPromotionObjectiveConfig : PromotionObjectiveConfig
{

    [SerializeField]
    private BuildingPromotionObjectiveType m_buildingPromotionObjectiveType;
    public BuildingPromotionObjectiveType BuildingPromotionObjectiveType => m_buildingPromotionObjectiveType;
    /// <summary>
    /// Read only by the HaveBuildingAmount path, which counts buildables that match this config.
    /// </summary>
    [SerializeField] private BuildingConfig m_buildingConfig;
    public BuildingConfig BuildingConfig => m_buildingConfig;
    
    /// <summary>
    /// The data object uses this value both as RequiredCompletionCount and as the threshold in its
    /// completion checks.
    /// </summary>
    [SerializeField]
    private int m_buildingAmount = 1;
    public int BuildingAmount => m_buildingAmount;
    public override PromotionObjectiveData CreatePromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig)
    {
        return new BuildingPromotionObjectiveData(promotionObjectiveConfig);
    }
}
