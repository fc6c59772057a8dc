/*
 * Config asset for a promotion objective tied to one mission. Its factory creates a data object
 * that completes when that mission finishes successfully.
 */
using Oblelin.Game.Combat.Missions;
using UnityEngine;

[CreateAssetMenu(fileName = "MissionPromotionObjectiveConfig", menuName = "Oblelin/Config/Promotion/MissionPromotionObjectiveConfig")]
public class MissionPromotionObjectiveConfig : PromotionObjectiveConfig
{
    [SerializeField]
    private MissionConfig m_missionConfig;
    public MissionConfig Mission => m_missionConfig;

    public override PromotionObjectiveData CreatePromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig)
    {
        return new MissionPromotionObjectiveData(promotionObjectiveConfig);
    }
}
